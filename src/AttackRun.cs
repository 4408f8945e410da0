/*
 * FSM state that brings an animal up to the camera before an attack. It first walks the animal to
 * the train node nearest the camera, or switches straight to TargetNavigation. In moveStep 1 it
 * tracks the horizontal distance to the camera, starts the camera and weapon approach as the
 * animal nears, and once within attackDistance moves to Attack. If another animal is already
 * attacking, it plays idle and waits instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackRun : FSMState<Animal> {
        Transform cameraTransform;
        int moveStep;
        private float attackDistance = 2.2f;
        float spareTime;
        int approachStep;
        float approachStartTime;
        float remainingTime;
        float spareDistance;
        /// <summary>
        /// All three adjustor slots are set to null in each branch, so the owner's movement runs
        /// with no adjustors in this state.
        /// </summary>
        Adjustor[] adjustors = new Adjustor[3];
        AttackRun.AttackState attackState;
        public AttackRun.AttackState CurrentAttackState
        {
            get
            {
                return this.attackState;
            }
            set
            {
                this.attackState = value;
            }
        }



        public AttackRun(Animal animal) {
            this.Owner = animal;
        }

        /// <summary>
        /// Mode 1 only restarts the run with movement setting 0 and does not set up the approach;
        /// other modes do nothing.
        /// </summary>
        public override void Enter(int previousState, params object[] args) {
            int mode = (int)args[0];
            if (mode == 1)
            {
                this.Owner.SettingMovePar(0);
                this.Owner.PlayAnim(AnimationType.Run, WrapMode.Loop, 0.333f);
            }
        }
        /// <summary>
        /// 开始进入攻击状态
        /// </summary>
        /// <param name="previousState"></param>
        public override void Enter(int previousState)
        {
            
            // If there is no such node, or the animal already stands on it, navigation goes
            // straight to the camera (moveStep 1). moveStep 0 is used only while AnimGo accepts
            // the walk to that node.
            Node nearNode = GetNearWithCameraNode();
            if (nearNode != null && nearNode != this.Owner.CurrentNode)
            {
                if (!this.Owner.AnimGo(0, nearNode))
                {
                    this.adjustors[0] = null;
                    this.Owner.SettingMovePar(0, new TargetNavigation(this.Owner));
                    this.adjustors[1] = null;
                    this.adjustors[2] = null;
                    this.moveStep = 1;
                }
                else
                {
                    this.adjustors[0] = null;
                    this.adjustors[1] = null;
                    this.adjustors[2] = null;
                    this.moveStep = 0;
                }
            }
            else
            {
                this.adjustors[0] = null;
                this.Owner.SettingMovePar(0, new TargetNavigation(this.Owner));
                this.adjustors[1] = null;
                this.adjustors[2] = null;
                this.moveStep = 1;
            }
            this.Owner.SetAdjustor(this.adjustors);
            this.Owner.SyncAnimSpeed = true;
            this.Owner.IsBraking = false;
            this.Owner.PlayAnim(AnimationType.Run, WrapMode.Loop, 0.333f);
            this.CurrentAttackState = AttackState.AttackRun;
            this.cameraTransform = SingletonUnity<PlayerCamera>.Instance.transform;
            this.approachStep = 0;
            // The attack distance from the animal data replaces the 2.2 default on each entry.
            this.attackDistance = this.Owner.AnimalData.attackDistanceFromCamera;
        }

        /// <summary>
        /// Looks only at nodes with isTrain set and compares squared distances to the camera, which
        /// avoids square roots. Returns null when there is no such node.
        /// </summary>
        public Node GetNearWithCameraNode()
        {
            Node node = null;
            List<Node> nodes = ListedUnity<Node>.List;
            float nearWithCameraSqrMagnitude = float.MaxValue;
            Vector3 cameraPosition = SingletonUnity<PlayerCamera>.Instance.transform.position;
           for (int i=0; i<nodes.Count; i++)
           {
                Node current = nodes[i];
                if (current.isTrain)
                {
                    float distance = (cameraPosition - current.transform.position).sqrMagnitude;
                    if (nearWithCameraSqrMagnitude > distance)
                    {
                        nearWithCameraSqrMagnitude = distance;
                        node = current;
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// 实体执行逻辑
        /// </summary>
        public override void Update() {
            switch (this.CurrentAttackState) {
                case AttackState.AttackRun:
                    //先移动到目标NODE 在开始移动摄像机靠近动物
                    if (this.moveStep == 0) {
                        // Once the node walk ends, the animal gets the same navigation setup as
                        // the direct path in Enter.
                        if ( this.Owner.TargetNode != null && this.Owner.CurrentNode == this.Owner.TargetNode)
                        {
                            this.adjustors[0] = null;
                            this.Owner.SettingMovePar(0, new TargetNavigation(this.Owner));
                            this.adjustors[1] = null;
                            this.adjustors[2] = null;
                            this.Owner.SetAdjustor(this.adjustors);
                            this.moveStep = 1;
                        }
                    }
                    //动物靠近相机的过程
                    else if (this.moveStep == 1) {
                        Vector3 cameraPosition = this.cameraTransform.position;
                        // Both distances use only X and Z, so the height between the camera and
                        // the animal does not count.
                        float animalDistance = VectorXZ.SqrMagnitude((VectorXZ)(this.Owner.Position - cameraPosition));
                        if (animalDistance <= this.attackDistance * this.attackDistance) {                         
                            StartAttackOrWait();
                        }
                        if (this.approachStep < 2) {
                            Vector3 newCameraPosition = this.cameraTransform.position;
                            float magnitude = VectorXZ.Distance((VectorXZ)this.Owner.Position, (VectorXZ)newCameraPosition);
                            // remainingTime is the time the animal still needs to reach attack
                            // range at normal speed. For example, 6.2 units away with
                            // attackDistance 2.2 and NormalSpeed 4 gives 1 second, which starts
                            // step 1 with a 0.7 second camera move.
                            this.remainingTime = (magnitude - this.attackDistance) / this.Owner.NormalSpeed;
                            //距离动物小于几米时摄像机开始向动物移动
                            if (this.remainingTime <= 1 && this.approachStep == 0 ) {
                                SingletonUnity<PlayerCamera>.Instance.LookAttackAnimal(this.Owner.HeadTransform.position, this.remainingTime * 0.7f);
                                SingletonUnity<PlayerCamera>.Instance.SetCameraState(PlayerCamera.State.AttackRun);
                                this.approachStartTime = this.remainingTime;
                                this.approachStep = 1;
                                Player player = SingletonDontDestoryUnity<GameManger>.Instance.Player;
                                player.StartAttack();
                            }
                            else if (this.remainingTime < this.approachStartTime * 0.5f && this.approachStep == 1) {
                                this.approachStep = 2;
                                Player player = SingletonDontDestoryUnity<GameManger>.Instance.Player;
                                player.AttackChangeSightTurnState(this.approachStartTime * 0.2f);
                                player.ChangeWeapon(this.approachStartTime * 0.2f);
                            }   
                        }
                    }                    
                    break;
                case AttackState.AttackWaiting:
                    break;
            }
        }

        /// <summary>
        /// Event 2 stuns the animal only before the camera approach has begun; after that it is
        /// ignored.
        /// </summary>
        public override void Notify(int eventId, params object[] args) {
            if (eventId == 2 && this.approachStep == 0) {
                this.SetState((int)Animal.AnimalState.Stun);
            }
        }

        /// <summary>
        /// While some animal already has IsAttacking set, this one waits (AttackWaiting); otherwise
        /// it goes to Attack.
        /// </summary>
        public void StartAttackOrWait() {
            List<Animal> animals = ListedUnity<Animal>.List;
            bool anyAttacking = false;
            for (int i = 0; i < animals.Count; i++) {
                if (animals[i].IsAttacking) {
                    anyAttacking = true;
                    break;
                }
            }
            if (!anyAttacking) {
                this.SetState((int)Animal.AnimalState.Attack);
                return;
            }
            // While waiting, Update reaches no other case, so this class does nothing more until
            // something outside it changes the state.
            this.CurrentAttackState = AttackState.AttackWaiting;
            EnterAttackWaiting();
        }

        void EnterAttackWaiting(){
            this.Owner.PlayAnim(AnimationType.Idle1, WrapMode.Loop, 0.5f);
            this.Owner.IsStopped = true;
        }

        public override void Exit(int nextState) {
            
        }

        public enum AttackState
        {
            AttackRun,
            AttackWaiting
        }
}
