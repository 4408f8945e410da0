/*
 * Runs the special level modes. In Wave_Mode, a coroutine keeps spawning groups of the level's
 * target animal at random in-state nodes of the region and sometimes schedules one of them to
 * attack. In the two motion modes, Update moves the camera at a speed taken from SpeedCurve over
 * the level time and applies periodic camera jolts. SpecialLevelManagerInit must run first: it
 * stores the LevelManager, takes waveIndex from regionIndex and sets isStart, which gates Update.
 * Trigger volumes call TrigerNew to spawn the next region and TrigerTips to make animals flee.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SpecialLevelManager : SingletonUnity<SpecialLevelManager>
{
    /// <summary>
    /// Update does nothing while this is false; Wave_Mode leaves it false, so there is no camera
    /// motion or jolting in that mode.
    /// </summary>
    public bool isStart = false;
    LevelManager levelManager;
    
    /// <summary>
    /// Fraction of levelTime elapsed, clamped to 0..1 and used as the SpeedCurve input.
    /// </summary>
    float motionTime = 0;
    float attackCooldown = 0;
    public AnimationCurve SpeedCurve;

    /// <summary>
    /// Set to waveIndex + regionCount in the motion modes and read only by isLastWave.
    /// </summary>
    int waveCount;
    int waveIndex = 1;

    /// <summary>
    /// These four defaults are overwritten in WaveGenerate, depending on whether the target flies.
    /// </summary>
    float waveDelayMin = 6;
    float waveDelayMax = 9;

    float spawnDelayMin = 1.5f;
    float spawnDelayMax = 2.5f;

    float lastCountdownTime;
    Player player;
    /// <summary>
    /// TrigerNew is ignored until Time.time reaches this value.
    /// </summary>
    float triggerSetTime = 0;

    /// <summary>
    /// motionSoundCount is the number of counted frames between jolt pairs, and joltCount counts
    /// those frames.
    /// </summary>
    int motionSoundCount = 0;
    float motionSoundCountMax = 100;
    float joltStrength = 1.2f;
    int joltCount = 1;
    public void SpecialLevelManagerInit(LevelManager levelManager)
    {
        this.levelManager = levelManager;
        waveIndex = this.levelManager.LevelData.regionIndex;
        
        player = SingletonDontDestoryUnity<GameManger>.Instance.Player;

        // Ignores triggers during the first second, so an init at 10 s drops any TrigerNew call
        // before 11 s.
        triggerSetTime = Time.time + 1;

        switch (levelManager.LevelData.gameMode)
        {
            case LevelData.GameMode.Wave_Mode:
                {
                    isStart = false;
                    StartCoroutine(WaveGenerate());
                    SingletonDontDestoryUnity<AudioManager>.Instance.PlayMusic(AudioManager.Bgm_Animal_Run2, true, 1,0,1);
                }
                break;
            case LevelData.GameMode.Motion_Wave_Mode:
                joltStrength *= player.Weapon.TruckWeaponData.shock;
                // Lerp clamps frequency to 0..1, so frequency 0 gives 400 frames, 0.5 gives 250
                // and 1 gives 100; a higher frequency means more frequent jolts.
                motionSoundCountMax = Mathf.Lerp(100f, 400f, 1f - player.Weapon.TruckWeaponData.frequency);
                motionSoundCount = Mathf.CeilToInt(motionSoundCountMax);
                ViewManager.Instance.DisableShadowsBeforeRegister();

                
                StartCoroutine(levelManager.WaveSpwanAnim(waveIndex));
                isStart = true;
                // For example, regionIndex 2 and regionCount 3 give 5, so isLastWave becomes true
                // once waveIndex reaches 4.
                waveCount = waveIndex + this.levelManager.LevelData.regionCount;

                SingletonDontDestoryUnity<AudioManager>.Instance.PlayMusic(AudioManager.Bgm_Drive_Hunt, true, 1,0,1);
                break;
            
            case LevelData.GameMode.Motion_Hunt_Mode:
                joltStrength *= player.Weapon.TruckWeaponData.shock;
                motionSoundCountMax = Mathf.Lerp(100f, 400f, 1f - player.Weapon.TruckWeaponData.frequency);
                motionSoundCount = Mathf.CeilToInt(motionSoundCountMax);

                ViewManager.Instance.DisableShadowsBeforeRegister();

                levelManager.MotionSpwanAnim(levelManager.LevelData.regionIndex);
                isStart = true;

                waveCount = waveIndex + this.levelManager.LevelData.regionCount;
                SingletonDontDestoryUnity<AudioManager>.Instance.PlayMusic(AudioManager.Bgm_Drive_Hunt, true, 1, 0, 1);
                break;
        }
    }
    public IEnumerator WaveGenerate()
    {
        LevelData levelData = levelManager.LevelData;
        int goal = levelData.goal;
        int waveAmount = levelData.minSpwanCount;
        int spawnCount = 0;
        int fillCount = levelManager.GetAnimalFillCount( levelManager.LevelData.CurrentAnimalLevel);

        AnimalData animalData = DataManager.GetAnimData(levelData.target);
        // Flyers get shorter gaps, with 2 to 4 s between waves and 0.5 to 1.5 s between spawns.
        if (animalData.animalType == AnimalData.AnimalType.Flyer)
        {
            waveDelayMin = 2f;
            waveDelayMax = 4f;
            spawnDelayMin = 0.5f;
            spawnDelayMax = 1.5f;
        }
        else
        {
            waveDelayMin = 6f;
            waveDelayMax = 9f;
            spawnDelayMin = 1.5f;
            spawnDelayMax = 2.5f;
        }

        Node[] nodes = null;
        float delay = 0;

        lastCountdownTime = Time.time;

        // A value of -1 in either field turns attacks off. With attacks on, attackCooldown holds the
        // seconds left before the first attack roll, set here to 3 to 5.
        if (levelManager.LevelData.attackPlayerValue > -1 && animalData.attackChance > -1)
        {
            levelManager.AttackCanStart = true;
            attackCooldown = UnityEngine.Random.Range(3f, 5f);
           
        }

        while (true)
        {
            // Range(1, 3) with int arguments excludes the upper bound, so this picks 1 or 2 nodes.
            // The result is null when no node in the region is InState, and that wave is then
            // skipped.
            nodes = GetNodesLand(UnityEngine.Random.Range(1, 3));
            delay = UnityEngine.Random.Range(waveDelayMin, waveDelayMax);
           
            // A null node set skips the spawn loop, and the wave ends after only the delay.
            for (spawnCount = 0; nodes != null && spawnCount < waveAmount; spawnCount++)
            {
                // This counts attackCooldown down by the real time passed between spawns, waits included.
                attackCooldown -= (Time.time - lastCountdownTime);
                lastCountdownTime = Time.time;

                // Each spawn picks one of the one or two chosen nodes at random.
                Node node = nodes[UnityEngine.Random.Range(0, nodes.Length)];
                var anim = Singleton<AnimalFactroy>.Instance.CreateAnim(animalData, node, levelManager.LevelData.regionIndex, fillCount);
                if (anim == null)
                {
                    // A failed creation ends the wave early and shortens the wait before the next
                    // one to 1 s.
                    delay = 1;
                    break;
                }
                else
                {
                    Vector3 pos;
                    if (animalData.animalType == AnimalData.AnimalType.Flyer)
                    {
                        anim.Position = node.transform.position + new UnityEngine.Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 0,UnityEngine.Random.Range(-1.0f, 1.0f));
                        anim.transform.rotation = node.transform.rotation;
                        anim.Fly();
                    }
                    else
                    {
                        // Ground animals go to a free spot sized by their radius and flee outward
                        // from the node's centre.
                        var randomPos = node.GetRandomEmptyPosition(anim.Radius);
                        anim.SetNode(node);
                        pos = randomPos.toVector3(0);
                        anim.Position = pos;
                        anim.transform.rotation = node.transform.rotation;
                        anim.Flee(0, (VectorXZ)anim.Position - node.Position);
                    }
                    // Only the first spawn after the cooldown expires gets an attack roll.
                    if (attackCooldown <= 0)
                    {
                        if (levelManager.LevelData.attackPlayerValue > -1 && anim.AnimalData.attackChance > -1)
                        {
                            // With 100 the attack is certain; otherwise the chance is
                            // attackPlayerValue * attackChance / 10000, so 50 and 40 give 2000 in
                            // 10000, or 20%.
                            if (levelManager.LevelData.attackPlayerValue == 100 || UnityEngine.Random.Range(0, 10000) < levelManager.LevelData.attackPlayerValue * anim.AnimalData.attackChance)
                            {
                                StartCoroutine(StartAttackWait(anim, UnityEngine.Random.Range(2.5f, 4f)));
                            }
                        }
                        // The cooldown resets whether or not the roll succeeded.
                        attackCooldown = UnityEngine.Random.Range(5.5f, 8.5f);
                    }
                }
                yield return new WaitForSeconds(UnityEngine.Random.Range(spawnDelayMin, spawnDelayMax));
            }
            yield return new WaitForSeconds(delay);
        }
    }
    /// <summary>
    /// Waits, then starts the attack only if the animal is still alive and no other living animal
    /// in the list is charging or attacking, so two attacks don't overlap.
    /// </summary>
    IEnumerator StartAttackWait(Animal animal, float real)
    {
        yield return new WaitForSeconds(real);
        List<Animal> list = ListedUnity<Animal>.List;
        bool can = true;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != animal && list[i].IsAlive && list[i].IsChargingOrAttacking)
            {
                can = false;
                break;
            }
        }

        if (animal.IsAlive && can)
            animal.StartAttack();
    }
    
    /// <summary>
    /// Selection sampling: each InState node is taken with chance (still needed)/(still left), and
    /// the nodes stay in their original order. With 4 nodes and 2 wanted, the first node is taken
    /// with a chance of 2 in 4. If fewer nodes exist than are wanted, all of them are taken.
    /// Returns null when no node qualifies.
    /// </summary>
    private Node[] GetNodesLand(int nodeAmount)
    {
        List<Node> nodeList = new List<Node>();
        Node[] nodes = Singleton<NodeManager>.Instance.GetRegionIndexNodes(levelManager.LevelData.regionIndex);
        List<Node> nodesTemp = new List<Node>();

        for (int i = 0; i < nodes.Length; i++)
            if (nodes[i].levelState == Node.LevelState.InState)
                nodesTemp.Add(nodes[i]);

        int itemCountLeftToPick = nodesTemp.Count;
        
        for (int i = 0; i < nodesTemp.Count; i++)
        {
            if (UnityEngine.Random.Range(0, itemCountLeftToPick - i) < nodeAmount)
            {
                nodeList.Add(nodesTemp[i]);
                nodeAmount--;
            }
        }
        if (nodeList.Count == 0)
            return null;

        return nodeList.ToArray();
    }
    void Start()
    {
        
    }
    /// <summary>
    /// Only the motion modes advance waveIndex; Hunt mode spawns directly, and Wave mode spawns
    /// through a coroutine.
    /// </summary>
    public void TrigerNew()
    {
        if (Time.time < triggerSetTime)
            return;

        if(levelManager.LevelData.gameMode==LevelData.GameMode.Motion_Hunt_Mode)
        {
            waveIndex++;
            levelManager.MotionSpwanAnim(waveIndex);
        }
        if (levelManager.LevelData.gameMode == LevelData.GameMode.Motion_Wave_Mode)
        {
            waveIndex++;
            StartCoroutine(levelManager.WaveSpwanAnim(waveIndex));
        }
    }
    /// <summary>
    /// In Hunt mode every listed animal is notified. In Wave mode the text "Tip" is removed from
    /// the trigger's name, and the node with that name in region waveIndex has its animals flee.
    /// </summary>
    public void TrigerTips(string name)
    {
        if (levelManager.LevelData.gameMode == LevelData.GameMode.Motion_Hunt_Mode)
        {
            List<Animal> lista = ListedUnity<Animal>.List;

            for (int i = 0; i < lista.Count; i++)
            {
                lista[i].Notify(0, null);
            }
        }


        if (levelManager.LevelData.gameMode == LevelData.GameMode.Motion_Wave_Mode)
        {
            List<Animal> animalList=new List<Animal>();
            string real = name.Replace("Tip", string.Empty);
            Node[] nodes = Singleton<NodeManager>.Instance.GetRegionIndexNodes(waveIndex);
            Node node = null;
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i].gameObject.name == real)
                {
                    node = nodes[i];
                    animalList = nodes[i].Animals;
                    break;
                }
            }

            // If no node name matches, the list stays empty and SetFlee does nothing.
            StartCoroutine(SetFlee(animalList, node, 0.5f, 1.5f));
            
        }
    }
    /// <summary>
    /// Staggers the flight by a random 0.5 to 1.5 s per animal. Animals already fleeing or dead are
    /// skipped but still take up a wait.
    /// </summary>
    IEnumerator SetFlee(List<Animal> animals,Node node,float mins,float maxs)
    {
        for (int i = 0; i < animals.Count; i++)
        {
            if (!animals[i].IsFleeing && animals[i].IsAlive)
            {
                animals[i].Flee(0, (VectorXZ)animals[i].Position - node.Position);
            }
           
            yield return new WaitForSeconds(UnityEngine.Random.Range(mins, maxs));
        }
    }
    /// <summary>
    /// Only Hunt mode can report a last wave, which happens when waveIndex equals waveCount - 1.
    /// </summary>
    public bool isLastWave()
    {
        if (levelManager == null)
            return false;
        
            if (levelManager.LevelData.gameMode == LevelData.GameMode.Motion_Hunt_Mode)
            {
                if (waveIndex == waveCount-1)
                return true;
            }
        
        return false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        StopAllCoroutines();
    }

    /// <summary>
    /// Runs once per frame while the time scale is above 0.2 and the truck helper is off. On frame
    /// motionSoundCount+1 it applies a strong jolt and 15 frames later a weaker one, then the count
    /// restarts. With 250, the jolts land on frames 251 and 266.
    /// </summary>
    void UpdateJolt()
    {
        if (Time.timeScale > 0.2f && !SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE))
        {
            joltCount++;
            if (joltCount > this.motionSoundCount)
            {
                if(joltCount==motionSoundCount+1)
                    SingletonUnity<PlayerCamera>.Instance.ApplyJolt(joltStrength * (UnityEngine.Random.Range(0.85f,1.05f)));
                 else if (joltCount == motionSoundCount + 16)
                    {
                    SingletonUnity<PlayerCamera>.Instance.ApplyJolt(joltStrength * (UnityEngine.Random.Range(0.3f, 0.5f)));
                    joltCount =  0;
                }
            }
        }
    }

    void Update()
    {
        if (!isStart)
        {
            return;
        }
        
        // With levelTime 60, motionTime reaches 1 after 60 seconds of scaled time.
        motionTime += Time.deltaTime/levelManager.LevelData.levelTime;
        motionTime = Mathf.Clamp01(motionTime);
        float speed = this.SpeedCurve.Evaluate(this.motionTime);
        SingletonUnity<PlayerCamera>.Instance.MoveSpeed(speed);
        UpdateJolt();
        if (motionTime >= 1)
        {
            if(!SingletonUnity<PlayerCamera>.Instance.IsDoingLastShow())
               Messager.OnLevelTimeEnd(null);
            // Clearing isStart makes the level-end message fire only once, and it also stops
            // motion and jolts.
            isStart = false;
        }
    }
}
