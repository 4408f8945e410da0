/*
 * FSM state for a close attack on the player, run in three phases held in state. In phase 0 the
 * animal plays its attack animation while it drops and turns toward the camera. Once the animation
 * time reaches attackStartTime, phase 1 slows the rest of the animation to fill the time the
 * player has for button input. AttackSucceed or AttackFailure then ends the attack with phase 2,
 * where Update does nothing; failure also sets up the lost level end and the blood effect.
 */
using UnityEngine;

public class Attack : FSMState<Animal> {
        int state;
        float descendElapsed;
        float descendDuration;
        float descendHeight;
        Vector3 startPosition = Vector3.zero;
        float extraTime;
        Quaternion targetRotation = Quaternion.identity;
        Quaternion startRotation = Quaternion.identity;
        //攻击下来到地面的时间
        private float landingTime = 1.1f;

        public Attack(Animal animal) {
            this.Owner = animal;
        }

        /// <summary>
        /// The descent target is 1.2 units below the camera's height, reached over attackStartTime
        /// seconds. For example, with the camera at y = 5 and the animal at y = 1, descendHeight is
        /// 2.8.
        /// </summary>
        public override void Enter(int previousState) {
            this.Owner.IsStopped = true;
            this.Owner.PlayAnim(AnimationType.AttackIng, 0.2f);
            this.state = 0;
            PlayerCamera camera = SingletonUnity<PlayerCamera>.Instance;
            SingletonUnity<PlayerCamera>.Instance.LookAtAnimalPart(Owner.HeadTransform.position, this.Owner.AnimalData.attackStartTime + 0.1f);     
            camera.SetCameraState(PlayerCamera.State.Attack);
            Player player = SingletonDontDestoryUnity<GameManger>.Instance.Player;
            player.ShowNearWeapon(true);
            this.descendHeight = camera.transform.position.y - this.Owner.Position.y - 1.2f;
            this.descendElapsed = 0f;
            this.descendDuration = this.Owner.AnimalData.attackStartTime;
            Vector3 vector = camera.transform.position - this.Owner.Position;
            // Zeroing y keeps the turn to a rotation around the vertical axis, so the animal faces
            // the camera without tilting up or down.
            vector.y = 0f;
            this.targetRotation = Quaternion.LookRotation(vector);
            this.startRotation = this.Owner.transform.rotation;
            this.startPosition = this.Owner.Position;
            SingletonDontDestoryUnity<GameManger>.Instance.StartAttack(this.Owner);
        }

        public void KillHit() {
            this.Owner.NotifyNearKill();
            this.Owner.SpecialProcessingHit(true);           
        }

        public void PlayNearKill() {
            KillHit();
        }

        public void AttackSucceed() {
            Player player = SingletonDontDestoryUnity<GameManger>.Instance.Player;
            player.NearWeapon.SetState(1);
            PlayNearKill();
            SingletonUnity<GameInUIManager>.Instance.SetState(GameInUIManager.State.GamePlayState);
            this.state = 2;
        }

        /// <summary>
        /// Moves the camera under the animal's head and plays that animal's attack camera clip. The
        /// clip length becomes the delay before the lost level end and drives the blood effect
        /// timing, replacing the 3.5 default.
        /// </summary>
        public void AttackFailure() {
            Player player = SingletonDontDestoryUnity<GameManger>.Instance.Player;
            player.NearWeapon.SetState(2);
            this.Owner.SetPlayAnimSpeed(1f);
            float time = 3.5f;
            SingletonDontDestoryUnity<GameManger>.Instance.Player.IsUseNearWeapon = true;
            SingletonUnity<PlayerCamera>.Instance.transform.parent = this.Owner.HeadTransform;
            player.PlayCameraAnim(this.Owner.AnimalData);
            time = SingletonUnity<PlayerCamera>.Instance.animation["attackCamera_" + this.Owner.AnimalData.resName].length;
            SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.SetLevelEnd(LevelManager.LevelState.Lost, time);
            PlayerDieFX(time);
        }

        /// <summary>
        /// Spreads the attack part of the animation over attackHangTime times (NumButton - 1). For
        /// example, 1 second of animation with a hang time of 0.5 and 3 buttons gives speed 1. With
        /// one button the delay is 0 and the speed stays 1.
        /// </summary>
        public void ReturnAnimaSpeed() {
            float attackAnimTime = this.Owner.AnimalData.attackEndTime - this.Owner.AnimalData.attackStartTime;
            float attackAllDelayTime = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData.attackHangTime * (SingletonDontDestoryUnity<GameManger>.Instance.NumButton - 1);
            float animSpeed = 1;
            if (attackAllDelayTime > 0) {
                animSpeed = attackAnimTime / attackAllDelayTime;
            }
            this.Owner.SetPlayAnimSpeed(animSpeed);
        }

        public override void Update() {
            switch (this.state) 
            {
                case 0:
                    //走下来的过程
                    if (this.Owner.CurrentAnimState.time >= this.Owner.AnimalData.attackStartTime) {
                        //开始降落后
                        float attackAnimTime = this.Owner.AnimalData.attackEndTime - this.Owner.AnimalData.attackStartTime;
                        // For example, attackEndTime 2.0, attackStartTime 1.0, a hang time of 0.5
                        // and 4 buttons give speed 1 / 2 = 0.5; with the Drink prop the delay
                        // doubles and the speed drops to 0.25.
                        float attackAllDelayTime = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData.attackHangTime;
                        if (SingletonDontDestoryUnity<GameManger>.Instance.Player.IsUseProp(Player.PropType.Drink))
                        {
                            attackAllDelayTime *= 2;
                        }
                        //是否为新手指导
                        if (SingletonUnity<GameHelperManager>.Instance.GetAttackState())
                        {
                            // Speed 0 freezes the attack animation while the guide is active, so
                            // the player is not timed.
                            this.Owner.SetPlayAnimSpeed(0);
                        }
                        else
                        {
                            attackAllDelayTime *= SingletonDontDestoryUnity<GameManger>.Instance.NumButton;
                            float animSpeed = attackAnimTime / attackAllDelayTime;
                            this.Owner.SetPlayAnimSpeed(animSpeed);
                        }
                        this.state = 1;
                    }
                    else {
                        //下来的过程
                        this.descendElapsed += Time.deltaTime;
                        // Clamping stops the descent at the target once descendElapsed passes
                        // descendDuration; halfway through, the animal has covered half of
                        // descendHeight.
                        float time = Mathf.Clamp01(this.descendElapsed / this.descendDuration);
                        Vector3 figure = this.Owner.Position;
                        //线性插值
                        figure.y = this.startPosition.y + Mathf.Lerp(0f, this.descendHeight, time);
                        this.Owner.transform.position = figure;
                        this.Owner.transform.rotation = Quaternion.Slerp(this.startRotation, this.targetRotation, time);
                    }
                    SingletonUnity<PlayerCamera>.Instance.UpdateLookAtAnimalPart(this.Owner.HeadTransform.transform.position);
                    break;
                case 1:
                    //攻击流程
                    SingletonUnity<PlayerCamera>.Instance.UpdateLookAtAnimalPart(this.Owner.HeadTransform.transform.position);
                    break;
                case 2:
                    //胜负已分后不做任何处理 
                    break;
            }
        }

        private void RecyleObject(float recyleTime, GameObject go, string name) {            
            SingletonUnity<PoolManager>.Instance.Destory(go, name, recyleTime);
        }

        /// <summary>
        /// For example, time 2 gives the blood effect the timing values 0, 0.7, 1.6 and 2.5, and
        /// the object goes back to the pool after 3 seconds, which is after the last timing value.
        /// </summary>
        public void PlayerDieFX(float time) {

            string path = "FX/BloodEffect";
            GameObject go = SingletonUnity<PoolManager>.Instance.ActiveGameObject(path);
            if (go != null) {
                go.SetActiveRecursively(true);
                BloodEffect blood = go.GetComponent<BloodEffect>();
                blood.SetTime(0, time * 0.35f, time * 0.8f, time + 0.5f);             
                RecyleObject(time + 1, go, path);
            }
        }

        public override void Exit(int nextState) {
        }
}
