/*
 * Runs a block-stacking game with seven modes, numbered 0 to 6, all from one MonoBehaviour. Awake
 * and Start read the stored settings. assignPrefs then fills in the physics tuning and prefab
 * choices for the current mode, and SpawnGameMode builds the board, cylinder and particles from
 * those prefabs. Play alternates between the left and right spawn points: StackBlock releases the
 * current block, raises the spawn height and camera, calls SpawnBlock for the next block and adds
 * to the score. Score milestones inside SpawnBlock trigger background colour shifts, board growth
 * or extra mass, timed block removal and crystal rewards, and mode 6 adds stages with goal counts.
 * Update tints the cylinder by the board's tilt, and the melody region keeps the shop's unlocked
 * songs as a comma-separated stored list.
 */
using Facebook.Unity;
using JsonFx.Json;
using Kochava;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Random = UnityEngine.Random;
using UnityEngine.Rendering;
using Color = UnityEngine.Color;
using Object = System.Object;
using Quaternion = UnityEngine.Quaternion;
using TweenExtensions = DG.Tweening.TweenExtensions;
using Vector3 = UnityEngine.Vector3;

public class GameController : MonoBehaviour {
    /// <summary>
    /// Camera position for a new round; RestartGame moves the camera back here because
    /// ChangeCameraPos keeps nudging it upward during play.
    /// </summary>
    public Vector3 cameraPosition = new Vector3(0f, 3.4f, -3.1f);
    /// <summary>
    /// Taken from the same GameObject in Awake; RestartGame asks it whether to show an interstitial
    /// ad once the new round is set up.
    /// </summary>
    private AdAndTapdaq adAndTapdaq;

    private GameHelpers gameHelpers;
    private Buttons buttons;
    private PG_And_GC_controller pG_And_GC_Controller;
    /// <summary>
    /// Prefab for the next falling block. assignPrefs sets it per mode, and SpawnBlock replaces it
    /// before each spawn in modes 4 to 6.
    /// </summary>
    public GameObject Block;
    public GameObject Cylinder;
    public GameObject BoardBlock;
    public GameObject Board;
    public GameObject ParticleSystemPref;

    /// <summary>
    /// Spawn points for the alternating blocks. assignPrefs sets them per mode, and ChangeYpos then
    /// raises their y after every stack.
    /// </summary>
    public Vector3 LeftSpawnPos;
    public Vector3 RightSpawnPos;
    public GameObject planeTrigger;
    public List<GameObject> Last10Blocks = new List<GameObject>();
    public GameObject GameParts;
    
    public GameObject StageBlock;
    /// <summary>
    /// Text written into a goal label once its count reaches zero; UpdateGoalBlocksCounts also
    /// hides that label and shows the label's sibling child instead.
    /// </summary>
    private string UnicodeCheck = "✓";

    /// <summary>
    /// Instances created by SpawnGameMode for the current round. onlyBoard is the part whose z tilt
    /// Update reads. The fields ending in 2 are filled only in mode 3, which has a second board and
    /// cylinder.
    /// </summary>
    public GameObject nBoard;
    public GameObject nCylinder;
    public GameObject onlyBoard;

    public GameObject nBoard2;
    public GameObject nCylinder2;
    public GameObject onlyBoard2;
    public GameObject currentParticles;

    
    /// <summary>
    /// Current spawn height shared by both spawn points. SpawnGameMode starts it at LeftSpawnPos.y,
    /// and ChangeYpos adds deltaCurrentYpos to it on every stack.
    /// </summary>
    public float currentYpos;

    /// <summary>
    /// Side for the next spawn: SpawnBlock uses LeftSpawnPos when this is true and flips it after
    /// each spawn, so blocks alternate sides.
    /// </summary>
    private bool isLeft = false;
    public GameObject newBlock;

    public int Score;
    public Text ScoreText;
    
    public int BestScore;
    public Text BestScoreText;

    public GameObject shopScreenPopUp;
    public GameObject messagePopUpScreen;
  
    public GameObject bonusDescriptionText;
    public GameObject ShareScreenCaption;

    public Text BestScoreForTodayText;
    public GameObject BestScoreForTodayScreenShotObject;    
    /// <summary>
    /// Wait, in seconds, between steps of the colour coroutines. Each WaitForSeconds lasts at least
    /// one frame, so at 60 fps the real step is closer to one frame than 0.01 s.
    /// </summary>
    private float smoothness = 0.01f;
    public GameObject PhraseBlock;

    private GameObject[] allPreviousBlocks;
    

    public Material coinMaterial;

    public Material bestManBoardMaterial;

    /// <summary>
    /// Target colour for the camera background and the best-score board material, chosen by
    /// GenerateRandomColor and approached step by step in LerpColor.
    /// </summary>
    public Color RandomColorForLerp;

    /// <summary>
    /// Position in the 12-step note cycle that playMusic walks through for the mOriginal song;
    /// Start and RestartGame reset it to 1.
    /// </summary>
    private int nextNote;
    /// <summary>
    /// Gates for the cylinder tint coroutines. Update starts a tint only while the flag is true and
    /// clears it at once; the coroutine sets it back when the tint ends, so only one tint per
    /// cylinder runs at a time.
    /// </summary>
    bool ChangedColorCylinder = false;
    bool ChangedColorCylinder2 = true;
    public bool isSoundOn;
    public Sprite SoundOn;
    public Sprite SoundOff;
    public GameObject Sound_button;
    public bool hasShowedInterstitial;
    public int isADShow;
    public string song;
    public Text CoinsText;
    public Text CoinsHelpText;
    public GameObject CoinsHelpObject;
    public int coins;
    public float spawnerYPos;
    /// <summary>
    /// Per-mode step sizes set by assignPrefs. deltaSleepThresholdProgress raises
    /// Physics.sleepThreshold at milestones. deltaBoardBlockYPos spaces the added board blocks.
    /// deltaCurrentYpos raises the spawn height per stack. deltaGenerateBoardBlock is the score
    /// interval between board growth steps.
    /// </summary>
    public float deltaSleepThresholdProgress;
    public float deltaBoardBlockYPos;
    public float deltaCurrentYpos;
    public int deltaGenerateBoardBlock;
    /// <summary>
    /// Shared block colour from generateBlockRandomColor. Mode 3 paints every block with it; modes
    /// 0, 1 and the default case roll a fresh value before each spawn.
    /// </summary>
    public Color blockColor;
    public List<string> openedSongs = new List<string>();
    /// <summary>
    /// Instance name of the last stacked block, including the "(Clone)" suffix Unity adds.
    /// SpawnBlock keeps rerolling in modes 4 to 6 until the new pick differs from it.
    /// </summary>
    private string lastBlockName;
    private GameObject randomBlock;
    private string randomBlockName;

    /// <summary>
    /// Active mode, 0 to 6, read from storage in Awake. assignPrefs, SpawnGameMode, SpawnBlock and
    /// Update all branch on it.
    /// </summary>
    public int currentGameMode;

    private void Awake()
    {

        // On first launch the stored strings are empty, so each check writes a default. The game
        // mode defaults to 6, and the melody flag defaults to 0.
        if (SPlayerPrefs.GetString("isOpenedFreeMelody") == "")
        {
            SPlayerPrefs.SetInt("isOpenedFreeMelody", 0);
        }
        
        if (SPlayerPrefs.GetString("currentGameMode") == "")
        {
            SPlayerPrefs.SetInt("currentGameMode", 6);
        }
        currentGameMode = SPlayerPrefs.GetInt("currentGameMode");
        print(currentGameMode);
        
        // Caps rendering at 60 fps and runs physics at 50 steps per second, since 1 / 0.02 = 50.
        Application.targetFrameRate = 60;
        Time.fixedDeltaTime = 0.02F;

        // Both helpers must be on this GameObject. Start and RestartGame call them before any
        // other setup code could fill them in.
        gameHelpers = GetComponent<GameHelpers>();
        adAndTapdaq = GetComponent<AdAndTapdaq>();
    }

    // Start is called before the first frame update
    void Start () {
     
        gameHelpers.getBestScore();
        // The sound and music flags are kept as the strings "true" and "false" in PlayerPrefs
        // rather than the SPlayerPrefs store. bool.Parse below needs one of those two values, so
        // an empty entry is seeded first.
        if (PlayerPrefs.GetString("isSoundOn") == "")
        {
            PlayerPrefs.SetString("isSoundOn", "true");
        }

        if (PlayerPrefs.GetString("isMusicOn") == "")
        {
            PlayerPrefs.SetString("isMusicOn", "true");
        }

        isSoundOn = bool.Parse(PlayerPrefs.GetString("isSoundOn"));

        // The SoundManager object must exist in the scene; its first AudioSource is switched on or
        // off, and the sound button sprite is set to match.
        if (isSoundOn)
        {
            GameObject.Find("SoundManager").GetComponents<AudioSource>()[0].enabled = true;
            GameObject.Find("Sound_button").GetComponent<Image>().sprite = SoundOn;
        }
        else
        {
            GameObject.Find("SoundManager").GetComponents<AudioSource>()[0].enabled = false;
            GameObject.Find("Sound_button").GetComponent<Image>().sprite = SoundOff;
        }

        if (SPlayerPrefs.GetString("song") == "")
        {
            SPlayerPrefs.SetString("song", "mOriginal");
        }

        // An empty song list is seeded with mOriginal and mRandom through saveOpenedSong, which
        // also writes the list back to storage. Other code treats these two entries as always
        // present.
        if (SPlayerPrefs.GetString("openedSongs") == "")
        {
            saveOpenedSong("mOriginal");
            saveOpenedSong("mRandom");
        }

        if (SPlayerPrefs.GetString("coins") == "")
        {
            SPlayerPrefs.SetInt("coins", 0);
        }


        Time.timeScale = 1f;
        // assignPrefs has to run before SpawnGameMode, because it picks the Board, Cylinder and
        // particle prefabs that SpawnGameMode instantiates and sets the spawn points whose y seeds
        // currentYpos.
        assignPrefs();
        SpawnGameMode();

        // The round begins with isGameOn false, so Update skips the tilt checks until it is set to
        // true.
        InitMass = 2f;
        isGameOn = false;

        StageBlock.SetActive(false);
        PhraseBlock.SetActive(false);

        song = SPlayerPrefs.GetString("song");
        coins = SPlayerPrefs.GetInt("coins");
        CoinsText.text = coins.ToString();

        getListOfOpenedSongs();


        playEnterMusic();
        gameHelpers.animShopButton();
        
        isLeft = false;
        
        Score = 0;
        ChangedColorCylinder = true;
        
        if (currentGameMode == 3)
        {
            ChangedColorCylinder2 = true;
        }
        
        nextNote = 1;
        
        // The background colour is rolled and applied straight away here; LerpColor is only used
        // for later changes. Modes 4 to 6 skip the block colour because their block prefabs carry
        // their own look.
        GenerateRandomColor();
        
        if (currentGameMode != 4 && currentGameMode != 5 && currentGameMode != 6)
        {
            generateBlockRandomColor();
        }
        
        Camera.main.backgroundColor = RandomColorForLerp;
        bestManBoardMaterial.color = RandomColorForLerp;
        shopScreenPopUp.GetComponent<Image>().color = RandomColorForLerp;
        messagePopUpScreen.GetComponent<Image>().color = RandomColorForLerp;
    }

    public void RestartGame()
    {
        // Repeats Start's setup after tearing down the current round. Coroutines are stopped
        // first, so a pending DestroyMarkedBlocks cannot run against the list that is cleared
        // next, and colour or camera coroutines cannot keep changing the scene.
        isGameOn = false;
        Time.timeScale = 1f;
        
        StopAllCoroutines();
        AllBlocksForDestroy.Clear();
        
        // The cylinder materials may still be red from a tilt tint. They go back to white before
        // the old objects are removed.
        if (nCylinder != null)
        {
            if (nCylinder.GetComponent<Renderer>().material.color != new Color32(255, 255, 255, 255))
            {
                nCylinder.GetComponent<Renderer>().material.color = new Color32(255, 255, 255, 255);
            }

        }
        if (currentGameMode == 3)
        {
            if (nCylinder2 != null)
            {
                if (nCylinder2.GetComponent<Renderer>().material.color != new Color32(255, 255, 255, 255))
                {
                    nCylinder2.GetComponent<Renderer>().material.color = new Color32(255, 255, 255, 255);
                }
            }

        }
        GetComponent<TouchController>().enabled = false;
       
        AllBlocks.SetActive(true);
        GameParts.SetActive(true);
        StageBlock.SetActive(false);
        PhraseBlock.SetActive(false);
        
        // Destroy is deferred to the end of the frame, so looping over the children while
        // destroying them visits every one. The new board and cylinder from SpawnGameMode go under
        // the same GameParts parent below.
        foreach (Transform child in GameParts.transform) {
            Destroy(child.gameObject);
        }

        foreach (Transform child in AllBlocks.transform) {
            Destroy(child.gameObject);
        }
        
        Camera.main.gameObject.transform.position = cameraPosition;
        
        // Depends on the UI object's child order: child 0 is shown and children 1 to 4 are hidden.
        // Reordering the UI hierarchy changes what is shown after a restart.
        GameObject UI = GameObject.FindGameObjectWithTag("UI");
        UI.transform.GetChild(0).gameObject.SetActive(true);
        UI.transform.GetChild(1).gameObject.SetActive(false);
        UI.transform.GetChild(2).gameObject.SetActive(false);
        UI.transform.GetChild(3).gameObject.SetActive(false);
        UI.transform.GetChild(4).gameObject.SetActive(false);
        
        gameHelpers.getBestScore();

        assignPrefs();
        SpawnGameMode();

        InitMass = 2f;

        song = SPlayerPrefs.GetString("song");
        coins = SPlayerPrefs.GetInt("coins");
        CoinsText.text = coins.ToString();

        getListOfOpenedSongs();


        playEnterMusic();
        gameHelpers.animShopButton();

        isLeft = false;

        Score = 0;

        ChangedColorCylinder = true;
       
        if (currentGameMode == 3)
        {
            ChangedColorCylinder2 = true;
        }
       
        nextNote = 1;
       
        GenerateRandomColor();
        
        if (currentGameMode != 4 && currentGameMode != 5 && currentGameMode != 6)
        {
            generateBlockRandomColor();
        }
        Camera.main.backgroundColor = RandomColorForLerp;
        bestManBoardMaterial.color = RandomColorForLerp;
        shopScreenPopUp.GetComponent<Image>().color = RandomColorForLerp;
        messagePopUpScreen.GetComponent<Image>().color = RandomColorForLerp;
       
        // Runs last, after the new round is fully built, so an ad is checked only once everything
        // is in place.
        adAndTapdaq.CheckAdInterstitialToShow();
    }

    #region Game Prefs

   /// <summary>
   /// One block per mode, 0 to 6. Each block sets global physics solver iterations and sleep
   /// threshold, the spawn points, the growth deltas and the prefabs, and any other value leaves
   /// these fields unchanged. Random block choices here only seed Block; SpawnBlock picks again
   /// before each spawn in modes 4 to 6.
   /// </summary>
   public void assignPrefs()
   {
       if (currentGameMode == 0)
       {
           Physics.defaultSolverIterations = 50;
           Physics.sleepThreshold = 0.1f;
        
           LeftSpawnPos = new Vector3(-0.95f, 1f, 0);
           RightSpawnPos = new Vector3(0.95f, 1f, 0);
        
           deltaSleepThresholdProgress = 0f;
           deltaBoardBlockYPos = 0.1f;
           deltaCurrentYpos = 0.008f;
        
           // Mode 0 grows the board every 15 points and never raises the sleep threshold, because
           // its progress step is 0.
           deltaGenerateBoardBlock = 15;
        
           Board = GameModeParts.instance.boards[0];
           Cylinder = GameModeParts.instance.cylinders[0];
           BoardBlock = GameModeParts.instance.boardBlocks[0];
           Block = GameModeParts.instance.blocks[0];
           ParticleSystemPref = GameModeParts.instance.particleSystems[0];        
       }

       if (currentGameMode == 1)
       {
           Physics.defaultSolverIterations = 50;
           Physics.sleepThreshold = 0.01f;
           
           LeftSpawnPos = new Vector3(-0.95f, 1.5f, 0);
           RightSpawnPos = new Vector3(0.95f, 1.5f, 0);
    
            
           deltaSleepThresholdProgress = 0.008f;
           deltaBoardBlockYPos= 0.15f;
           deltaCurrentYpos = 0.012f;
           deltaGenerateBoardBlock= 12;
           

           Board = GameModeParts.instance.boards[1];
           Cylinder = GameModeParts.instance.cylinders[1];
           BoardBlock = GameModeParts.instance.boardBlocks[1];
           Block = GameModeParts.instance.blocks[1];
           ParticleSystemPref = GameModeParts.instance.particleSystems[1];

       }
       
       if (currentGameMode == 2)
       {
           Physics.defaultSolverIterations = 50;
           Physics.sleepThreshold = 0.01f;
           LeftSpawnPos = new Vector3(-0.95f, 1.5f, -0.15f);
           RightSpawnPos = new Vector3(0.95f, 1.5f, -0.15f);
           
           deltaSleepThresholdProgress = 0.003f;
           deltaBoardBlockYPos = 0.15f;
           deltaCurrentYpos = 0.04f;
           deltaGenerateBoardBlock = 4;
           
           
           Board = GameModeParts.instance.boards[2];
           Cylinder = GameModeParts.instance.cylinders[2];
           BoardBlock = GameModeParts.instance.boardBlocks[2];
           // Random.Range with integers excludes the upper bound, so this picks index 0, 1 or 2 of
           // the Christmas block array.
           Block = GameModeParts.instance.MerryChristmasBlocks[Random.Range(0,3)];
           ParticleSystemPref = GameModeParts.instance.particleSystems[2];

       }
       
       if (currentGameMode == 3)
       {
           Physics.defaultSolverIterations = 50;
           Physics.sleepThreshold = 0.05f;
           
           LeftSpawnPos = new Vector3(-1, 0.85f, 0);
           RightSpawnPos = new Vector3(1f, 0.85f, 0);

           deltaSleepThresholdProgress = 0.008f;
           deltaBoardBlockYPos = 0.1f;
           deltaCurrentYpos = 0.004f;
           // Mode 3 reaches its milestone every 2 points. There SpawnBlock adds mass to the boards
           // instead of adding board blocks.
           deltaGenerateBoardBlock = 2;
           
           Board = GameModeParts.instance.boards[3];
           Cylinder = GameModeParts.instance.cylinders[3];
           BoardBlock = GameModeParts.instance.boardBlocks[3];
           Block = GameModeParts.instance.blocks[3];
           ParticleSystemPref = GameModeParts.instance.particleSystems[3];           
       }
       
       if (currentGameMode == 4)
       {
           Physics.defaultSolverIterations = 50;
           Physics.sleepThreshold = 0.02f;
           LeftSpawnPos = new Vector3(-1.05f, 1.52f, 0);
           RightSpawnPos = new Vector3(1.05f, 1.52f, 0);
    
           deltaSleepThresholdProgress = 0.008f;
           deltaBoardBlockYPos = 0.1f;
           deltaCurrentYpos = 0.002f;
           deltaGenerateBoardBlock = 15;
           
           Board = GameModeParts.instance.boards[4];
           Cylinder = GameModeParts.instance.cylinders[4];
           BoardBlock = GameModeParts.instance.boardBlocks[4];
           Block = GameModeParts.instance.Match3Blocks[Random.Range(0,GameModeParts.instance.Match3Blocks.Length)];
           ParticleSystemPref = GameModeParts.instance.particleSystems[4];
        }
       
       if (currentGameMode == 5)
       {
           // Modes 5 and 6 use only 7 solver iterations and a very low sleep threshold. Mode 6
           // also has deltaCurrentYpos 0, so its spawn points and camera stay at the same height.
           Physics.defaultSolverIterations = 7;
           Physics.sleepThreshold = 0.001f;
           LeftSpawnPos = new Vector3(-1, 1.52f, 0);
           RightSpawnPos = new Vector3(1f, 1.52f, 0);
    
           deltaSleepThresholdProgress = 0.004f;
           deltaBoardBlockYPos = 0.1f;
           deltaCurrentYpos = 0.0001f;
           deltaGenerateBoardBlock = 15;
           
           Board = GameModeParts.instance.boards[5];
           Cylinder = GameModeParts.instance.cylinders[5];
           BoardBlock = GameModeParts.instance.boardBlocks[5];
           Block = GameModeParts.instance.MatchRingsBlocks[Random.Range(0,GameModeParts.instance.MatchRingsBlocks.Length)];
           ParticleSystemPref = GameModeParts.instance.particleSystems[4];        
       }
       
       if (currentGameMode == 6)
       {
           Physics.defaultSolverIterations = 7;
           Physics.sleepThreshold = 0.001f;
           LeftSpawnPos = new Vector3(-1, 1.52f, 0);
           RightSpawnPos = new Vector3(1f, 1.52f, 0);
    
           deltaSleepThresholdProgress = 0.004f;
           deltaBoardBlockYPos = 0.1f;
           deltaCurrentYpos = 0f;
           deltaGenerateBoardBlock = 15;
           
           Board = GameModeParts.instance.boards[6];
           Cylinder = GameModeParts.instance.cylinders[6];
           // Mode 6 borrows mode 5's board block and, like modes 4 and 5, particle system 4.
           BoardBlock = GameModeParts.instance.boardBlocks[5];
           Block = GameModeParts.instance.ThinkerBlocks[Random.Range(0,GameModeParts.instance.ThinkerBlocks.Length)];
           ParticleSystemPref = GameModeParts.instance.particleSystems[4];        
       }
   }

   /// <summary>
   /// Sets blockColor for the current mode. Mode 0 uses random RGB in 0.2–0.5 with alpha in 0.5–1.
   /// Mode 1 uses a random hue at saturation and value 0.5. Mode 3 narrows hue to 0.19–0.79 and
   /// varies saturation. Mode 2 falls through to the mode 1 formula, and modes 4 to 6 leave the
   /// colour unchanged.
   /// </summary>
   public void generateBlockRandomColor()
   {
       if (currentGameMode == 0)
       {
           blockColor = new Color(UnityEngine.Random.Range(0.2f, 0.5f),
               UnityEngine.Random.Range(0.2f, 0.5f), UnityEngine.Random.Range(0.2f, 0.5f),
               UnityEngine.Random.Range(0.5f, 1f));
           return;
       }
       if (currentGameMode == 1)
       {
           blockColor = Color.HSVToRGB(UnityEngine.Random.Range(0.01f, 0.99f), 0.5f, 0.5f); 
           return;
       }
       if (currentGameMode == 3)
       {
           blockColor = Color.HSVToRGB(UnityEngine.Random.Range(0.19f, 0.79f), UnityEngine.Random.Range(0.29f, 0.69f), 0.5f); 
           return;
       }
       if (currentGameMode != 4 && currentGameMode != 5 && currentGameMode != 6)
       {
           blockColor = Color.HSVToRGB(UnityEngine.Random.Range(0.01f, 0.99f), 0.5f, 0.5f);
       }
   }

   /// <summary>
   /// Builds the round's objects from the prefabs chosen by assignPrefs, all under GameParts so
   /// that RestartGame can remove them in one pass.
   /// </summary>
   public void SpawnGameMode()
   {
       currentParticles = Instantiate(ParticleSystemPref, 
           ParticleSystemPref.transform.position, 
           ParticleSystemPref.transform.rotation);

       currentParticles.transform.parent = GameParts.transform;
       
       nBoard = Instantiate(Board, 
           Board.transform.position, 
           Board.transform.rotation);

       nBoard.transform.parent = GameParts.transform;

       // Mode 3 gets a second board at (0.6, 0.6, 0) and, further down, a second cylinder at (0.6,
       // 0, 0). It also rolls the shared block colour that every mode 3 block uses this round.
       if (currentGameMode == 3)
       {
           nBoard2 = Instantiate(Board, 
               new Vector3(0.6f,0.6f, 0), 
               Board.transform.rotation);
           
           nBoard2.transform.parent = GameParts.transform;
           
           onlyBoard2 = nBoard2.transform.GetChild(0).gameObject;

           generateBlockRandomColor();

       }
       // Update reads the z tilt of onlyBoard. In modes 5 and 6 that is the whole board instance;
       // in the other modes it is the board's first child, so those board prefabs must keep the
       // tilting part as child 0.
       if (currentGameMode == 5 || currentGameMode == 6)
       {
           onlyBoard = nBoard;
       }
       else
       {
           onlyBoard = nBoard.transform.GetChild(0).gameObject;
       }

       nCylinder = Instantiate(Cylinder,
           Cylinder.transform.position,
           Cylinder.transform.rotation);
       
       nCylinder.transform.parent = GameParts.transform;

       if (currentGameMode == 3)
       {
           nCylinder2 = Instantiate(Cylinder, 
               new Vector3(0.6f, 0, 0), 
               Cylinder.transform.rotation);
           
           
           nCylinder2.transform.parent = GameParts.transform;

       }

       // Spawn height starts from the mode's base y; ChangeYpos raises it from here.
       currentYpos = LeftSpawnPos.y;
   }
    

    
    #endregion
    
    #region StageLogic

/// <summary>
/// Begins the next mode 6 stage. It increments and shows the stage number, clears the old goals,
/// and rolls how many goal blocks (2 to 5) the stage has. It then assigns their counts, spawns one
/// labelled icon per goal and pops the stage panel in.
/// </summary>
public void GenerateStage()
{
    stageNumber++;
    StageBlock.transform.GetChild(1).gameObject.GetComponent<TextMeshPro>().text = ("STAGE " + stageNumber);
    GoalBlocks.Clear();
    ClearGoalStageBlocks();
    isStageComplete = false;

    int stageDifficulty = 0;
    
    if (stageNumber == 1)
    {
        // Integer Random.Range excludes its maximum, so stage 1 always has 3 goals. Every later
        // stage gets 2, 3, 4 or 5; both later branches use the same range.
        stageDifficulty = Random.Range(3, 4);
    }
    else if (stageNumber > 1 && stageNumber < 10)
    {
        stageDifficulty = Random.Range(2, 6);
    }
    else
    {
        stageDifficulty = Random.Range(2, 6);
    }
    
    // Counts must be assigned before the icons are spawned, because each icon's label is filled
    // from GoalBlockCount_1 to _5 straight after it is placed.
    AsignGoalBlockCountsVariables(stageDifficulty);
    
    // An even goal count uses slots placed symmetrically about x = 0 (±0.2, then ±0.6). An odd
    // count starts at the centre and spreads out by 0.4 (0, +0.4, -0.4, +0.8, -0.8). Goal i always
    // fills goalBlock_i.
    if (stageDifficulty % 2 == 0)
    {
        Vector3 placePos_1 = new Vector3(-0.2f, 1.8f, 1);
        Vector3 placePos_2 = new Vector3(0.2f, 1.8f, 1);
        Vector3 placePos_3 = new Vector3(-0.6f, 1.8f, 1);
        Vector3 placePos_4 = new Vector3(0.6f, 1.8f, 1);
        
        for (int i = 1; i < stageDifficulty+1; i++)
        {
           if (i == 1)
           {
               goalBlock_1 = SpawnGoalStageBlock(placePos_1);
               goalBlock_1.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_1.ToString();
           }
           if (i == 2)
           {
               goalBlock_2 = SpawnGoalStageBlock(placePos_2);
               goalBlock_2.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_2.ToString();
           }
           if (i == 3)
           {
               goalBlock_3 = SpawnGoalStageBlock(placePos_3);
               goalBlock_3.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_3.ToString();
           }
           if (i == 4)
           {
               goalBlock_4 = SpawnGoalStageBlock(placePos_4);
               goalBlock_4.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_4.ToString();
           }
        }
    }
    else
    {
        Vector3 placePos_1 = new Vector3(0, 1.8f, 1);
        Vector3 placePos_2 = new Vector3(0.4f, 1.8f, 1);
        Vector3 placePos_3 = new Vector3(-0.4f, 1.8f, 1);
        Vector3 placePos_4 = new Vector3(0.8f, 1.8f, 1);
        Vector3 placePos_5 = new Vector3(-0.8f, 1.8f, 1);
        
        for (int i = 1; i < stageDifficulty+1; i++)
        {
            if (i == 1)
            {
                goalBlock_1 = SpawnGoalStageBlock(placePos_1);
                goalBlock_1.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_1.ToString();
            }
            if (i == 2)
            {
                goalBlock_2 = SpawnGoalStageBlock(placePos_2);
                goalBlock_2.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_2.ToString();
            }
            if (i == 3)
            {
                goalBlock_3 = SpawnGoalStageBlock(placePos_3);
                goalBlock_3.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_3.ToString();
            }
            if (i == 4)
            {
                goalBlock_4 = SpawnGoalStageBlock(placePos_4);
                goalBlock_4.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_4.ToString();
            }
            if (i == 5)
            {
                goalBlock_5 = SpawnGoalStageBlock(placePos_5);
                goalBlock_5.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_5.ToString();
            }
        }
    }
    // Turning the panel off and on again restarts anything that runs on enable. The DOTween scale
    // from zero uses SetUpdate(true), so it still plays when Time.timeScale is 0.
    StageBlock.SetActive(false);
    StageBlock.SetActive(true);
    StageBlock.transform.localScale = Vector3.zero;
    StageBlock.transform.DOScale(Vector3.one, 0.75f).SetUpdate(true);
    
}

/// <summary>
/// A stage is complete once all five counts are zero or below. Slots that a stage does not use are
/// left at 0, so only the active goals decide completion.
/// </summary>
public void CheckIsStageComplete()
{
    if (GoalBlockCount_1 <= 0 && GoalBlockCount_2 <= 0 && GoalBlockCount_3 <= 0 &&
        GoalBlockCount_4 <= 0 && GoalBlockCount_5 <= 0)
    {
        StageBlock.SetActive(false);
        // The phrase panel is hidden, shrunk to zero and moved to (0, 1, 3.5) before being shown,
        // so its scale-up starts fresh even if it was still moving down from the previous stage.
        PhraseBlock.transform.localScale = Vector3.zero;
        PhraseBlock.SetActive(false);
        PhraseBlock.transform.position = new Vector3(0,1,3.5f);
        
        
        // The random phrase must provide the keys phraseVal and phraseManNameVal; a missing key
        // throws when it is read here.
        Dictionary<string, string> randomPhrase = GameModeParts.instance.GenerateRandomPhrase();
        
        PhraseBlock.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = randomPhrase["phraseVal"];
        PhraseBlock.transform.GetChild(1).gameObject.GetComponent<TextMeshPro>().text = randomPhrase["phraseManNameVal"];
        PhraseBlock.SetActive(true);
        PhraseBlock.transform.DOScale(Vector3.one, 0.6f).SetUpdate(true);
        // Setting this flag makes the next SpawnBlock in mode 6 call GenerateStage, and it stops
        // UpdateGoalBlocksCounts from running this check again.
        isStageComplete = true;
        
        // Reports the completed stage to the Kochava tracker as a LevelComplete event.
        var stageCompleteEvent = new Kochava.Event(Kochava.EventType.LevelComplete)
        {
            name = "StageCompeted",
        };
        Tracker.SendEvent(stageCompleteEvent);
    }
}

    private void OnCompleteUpdate()
    {
        
    }

/// <summary>
/// Refreshes each goal icon's label after the counts change. It checks completion first, then uses
/// GoalBlocks.Count to decide how many of goalBlock_1 to _5 to update. A slot with count above 0
/// shows its number in child 0; at 0 or below it gets the check text, child 0 is hidden and child 1
/// is shown.
/// </summary>
public void UpdateGoalBlocksCounts()
{
    if (isStageComplete == false)
    {
        CheckIsStageComplete();
    }
    
    // A stage with two goals updates only the first two icons and returns; goalBlock_3 and later
    // may still point at icons from an earlier stage.
    if (GoalBlocks.Count == 2)
    {
        if (GoalBlockCount_1 > 0)
        {
            goalBlock_1.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_1.ToString();
            goalBlock_1.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_1.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            goalBlock_1.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_1.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_1.transform.GetChild(1).gameObject.SetActive(true);
        }      
        
        if (GoalBlockCount_2 > 0)
        {
            goalBlock_2.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_2.ToString();
            goalBlock_2.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_2.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            goalBlock_2.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_2.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_2.transform.GetChild(1).gameObject.SetActive(true);
        }
        
        return;
    }
    
    // Three goals: same label rule for icons 1 to 3.
    if (GoalBlocks.Count == 3)
    {
        if (GoalBlockCount_1 > 0)
        {
            goalBlock_1.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_1.ToString();
            goalBlock_1.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_1.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            goalBlock_1.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_1.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_1.transform.GetChild(1).gameObject.SetActive(true);
        }      
        
        if (GoalBlockCount_2 > 0)
        {
            goalBlock_2.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_2.ToString();
            goalBlock_2.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_2.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            goalBlock_2.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_2.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_2.transform.GetChild(1).gameObject.SetActive(true);

        }
        
        if (GoalBlockCount_3 > 0)
        {
            goalBlock_3.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_3.ToString();
            goalBlock_3.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_3.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            goalBlock_3.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_3.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_3.transform.GetChild(1).gameObject.SetActive(true);

            
        }
        
        return;
    }
    
    // Four goals: same label rule for icons 1 to 4.
    if (GoalBlocks.Count == 4)
    {
        if (GoalBlockCount_1 > 0)
        {
            goalBlock_1.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_1.ToString();
            goalBlock_1.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_1.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            goalBlock_1.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_1.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_1.transform.GetChild(1).gameObject.SetActive(true);
            
            
        }      
        
        if (GoalBlockCount_2 > 0)
        {
            goalBlock_2.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_2.ToString();
            goalBlock_2.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_2.transform.GetChild(1).gameObject.SetActive(false);

            
        }
        else
        {
            goalBlock_2.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_2.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_2.transform.GetChild(1).gameObject.SetActive(true);

            
        }
        
        if (GoalBlockCount_3 > 0)
        {
            goalBlock_3.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_3.ToString();
            goalBlock_3.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_3.transform.GetChild(1).gameObject.SetActive(false);

            
        }
        else
        {
            goalBlock_3.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_3.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_3.transform.GetChild(1).gameObject.SetActive(true);

            
        }
        
        if (GoalBlockCount_4 > 0)
        {
            goalBlock_4.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_4.ToString();
            goalBlock_4.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_4.transform.GetChild(1).gameObject.SetActive(false);

            
        }
        else
        {
            goalBlock_4.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_4.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_4.transform.GetChild(1).gameObject.SetActive(true);

            
        }     
        return;
    }
    
    
    
    
    // Five goals: all five icons are updated. Any other count, such as 0, updates no label.
    if (GoalBlocks.Count == 5)
    {
        if (GoalBlockCount_1 > 0)
        {
            goalBlock_1.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_1.ToString();
            goalBlock_1.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_1.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            goalBlock_1.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_1.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_1.transform.GetChild(1).gameObject.SetActive(true);
            
            
        }      
        
        if (GoalBlockCount_2 > 0)
        {
            goalBlock_2.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_2.ToString();
            goalBlock_2.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_2.transform.GetChild(1).gameObject.SetActive(false);

            
        }
        else
        {
            goalBlock_2.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_2.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_2.transform.GetChild(1).gameObject.SetActive(true);

            
        }
        
        if (GoalBlockCount_3 > 0)
        {
            goalBlock_3.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_3.ToString();
            goalBlock_3.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_3.transform.GetChild(1).gameObject.SetActive(false);

            
        }
        else
        {
            goalBlock_3.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_3.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_3.transform.GetChild(1).gameObject.SetActive(true);

            
        }
        
        if (GoalBlockCount_4 > 0)
        {
            goalBlock_4.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_4.ToString();
            goalBlock_4.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_4.transform.GetChild(1).gameObject.SetActive(false);

            
        }
        else
        {
            goalBlock_4.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_4.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_4.transform.GetChild(1).gameObject.SetActive(true);

            
        }
        
        if (GoalBlockCount_5 > 0)
        {
            goalBlock_5.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = GoalBlockCount_5.ToString();
            goalBlock_5.transform.GetChild(0).gameObject.SetActive(true);
            goalBlock_5.transform.GetChild(1).gameObject.SetActive(false);

            
        }
        else
        {
            goalBlock_5.transform.GetChild(0).gameObject.GetComponent<TextMeshPro>().text = UnicodeCheck;
            goalBlock_5.transform.GetChild(0).gameObject.SetActive(false);
            goalBlock_5.transform.GetChild(1).gameObject.SetActive(true);

            
        }
        
        
        return;
    } 
}
    


    
    /// <summary>
    /// Spawns one goal icon at place under the stage panel's first child. It keeps picking random
    /// prefabs until it finds one whose name is not already in GoalBlocks, so no stage shows the
    /// same goal twice. The loop only ends if the prefab array has at least as many distinct names
    /// as the stage has goals.
    /// </summary>
    public GameObject SpawnGoalStageBlock(Vector3 place)
    {
      
        GameObject currentGoalBlock = null;
        string GoalBlockName = "";

        
        while (GoalBlockName=="")
        {
            
            GameObject randomGoalBlock =
                GameModeParts.instance.ThinkerBlocks_GoalBlocks[Random.Range(0, GameModeParts.instance.ThinkerBlocks_GoalBlocks.Length)];

            GoalBlockName = randomGoalBlock.name;

            if (GoalBlocks.Contains(GoalBlockName) == false)
            {
                
                currentGoalBlock = Instantiate(randomGoalBlock,
                    StageBlock.transform.position,
                    randomGoalBlock.transform.rotation);

                currentGoalBlock.transform.parent = StageBlock.transform.GetChild(0);

                // Removes the "(Clone)" suffix so the instance name matches the prefab name stored
                // in GoalBlocks.
                currentGoalBlock.name = currentGoalBlock.name.Replace("(Clone)", "");

                currentGoalBlock.transform.position = place;

                // Puts the icon on physics layer 8.
                currentGoalBlock.layer = 8;
                        
                GoalBlocks.Add(GoalBlockName);
                    
            }

            else
            {
                GoalBlockName = "";
            }
        }
        return currentGoalBlock;
        
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays the same during this loop
    /// and every old icon is removed by index. The new icons spawned later in the same
    /// GenerateStage call are added after this loop runs.
    /// </summary>
    public void ClearGoalStageBlocks()
    {
        if (StageBlock.transform.GetChild(0).childCount > 0)
        {
            for (int i = 0; i < StageBlock.transform.GetChild(0).childCount; i++)
            {
                Destroy(StageBlock.transform.GetChild(0).GetChild(i).gameObject);
            }
        }
    }

/// <summary>
/// Gets goalBlocks item counts from CalcCounts, shuffles them, and stores them in GoalBlockCount_1
/// onward. Unused slots are zeroed so CheckIsStageComplete counts them as done.
/// </summary>
public void AsignGoalBlockCountsVariables(int goalBlocks)
{
    
    List<int> GoalBlockCounts = CalcCounts(goalBlocks);
    
    // Fisher–Yates shuffle: each position t swaps with a random index from t to the end (the upper
    // bound is exclusive). The remainder value, which CalcCounts always puts last, can therefore
    // land in any slot.
    for (int t = 0; t < GoalBlockCounts.Count; t++)
    {
        int tmp = GoalBlockCounts[t]; 
        int r = UnityEngine.Random.Range(t, GoalBlockCounts.Count); 
        GoalBlockCounts[t] = GoalBlockCounts[r]; 
        GoalBlockCounts[r] = tmp;
    }

    
    // Zeroing all five first means a goalBlocks value outside 2 to 5 leaves every count at 0.
    GoalBlockCount_1=0;
    GoalBlockCount_2=0;
    GoalBlockCount_3=0;
    GoalBlockCount_4=0;
    GoalBlockCount_5=0;
        
    if (goalBlocks == 2)
    {
        GoalBlockCount_1 = GoalBlockCounts[0];
        GoalBlockCount_2 = GoalBlockCounts[1];
        GoalBlockCount_3 = 0;
        GoalBlockCount_4 = 0;
        GoalBlockCount_5 = 0;
        
        return;
    }
    
    if (goalBlocks == 3)
    {
        GoalBlockCount_1 = GoalBlockCounts[0];
        GoalBlockCount_2 = GoalBlockCounts[1];
        GoalBlockCount_3 = GoalBlockCounts[2];
        GoalBlockCount_4 = 0;
        GoalBlockCount_5 = 0;
        
        return;
    }
    
    if (goalBlocks == 4)
    {
        GoalBlockCount_1 = GoalBlockCounts[0];
        GoalBlockCount_2 = GoalBlockCounts[1];
        GoalBlockCount_3 = GoalBlockCounts[2];
        GoalBlockCount_4 = GoalBlockCounts[3];
        GoalBlockCount_5 = 0;
        
        return;
    }
    
    if (goalBlocks == 5)
    {
        GoalBlockCount_1 = GoalBlockCounts[0];
        GoalBlockCount_2 = GoalBlockCounts[1];
        GoalBlockCount_3 = GoalBlockCounts[2];
        GoalBlockCount_4 = GoalBlockCounts[3];
        GoalBlockCount_5 = GoalBlockCounts[4];
        
        return;
    }
}

/// <summary>
/// Splits a random total for the stage into goalBlocks parts. All parts but the last are drawn from
/// a minimum (3 for 2–3 goals, 4 for 4–5 goals) up to, but not including, total / goalBlocks. The
/// last part takes whatever remains.
/// </summary>
public List<int> CalcCounts(int goalBlocks)
{
    List<int> tmp = new List<int>();
    int itemsToSpawn = 0;
    
    // The total grows with the stage: 9–11 for stage 1, 16–19 for stages 2 to 4, and 20–29 after
    // that, since the upper bound is exclusive.
    if (stageNumber == 1)
    {
        itemsToSpawn = Random.Range(9, 12);
    }
    else if (stageNumber > 1 && stageNumber < 5)
    {
        itemsToSpawn = Random.Range(16, 20);

    }
    else
    {
        itemsToSpawn = Random.Range(20, 30);
    }
    
    // Example: a total of 24 with 2 goals draws item1 from 3 to 11, say 7, and item2 becomes 24 -
    // 7 = 17. Because earlier parts stay below the average, the last part is always the largest.
    if (goalBlocks == 2)
    {
        int item1 = Random.Range(3, itemsToSpawn / goalBlocks);
        int item2 = itemsToSpawn - item1;

        tmp.Add(item1);
        tmp.Add(item2);
    }
    if (goalBlocks == 3)
    {
        int item1 = Random.Range(3, itemsToSpawn / goalBlocks);
        int item2 = Random.Range(3, itemsToSpawn / goalBlocks);
        int item3 = itemsToSpawn - (item1 + item2);
        
        tmp.Add(item1);
        tmp.Add(item2);
        tmp.Add(item3);
    }
    if (goalBlocks == 4)
    {
        int item1 = Random.Range(4, itemsToSpawn / goalBlocks);
        int item2 = Random.Range(4, itemsToSpawn / goalBlocks);
        int item3 = Random.Range(4, itemsToSpawn / goalBlocks);
        int item4 = itemsToSpawn - (item1 + item2 + item3);
        
        tmp.Add(item1);
        tmp.Add(item2);
        tmp.Add(item3);
        tmp.Add(item4);

    }
    if (goalBlocks == 5)
    {
        int item1 = Random.Range(4, itemsToSpawn / goalBlocks);
        int item2 = Random.Range(4, itemsToSpawn / goalBlocks);
        int item3 = Random.Range(4, itemsToSpawn / goalBlocks);
        int item4 = Random.Range(4, itemsToSpawn / goalBlocks);
        int item5 = itemsToSpawn - (item1 + item2 + item3 + item4);
        
        tmp.Add(item1);
        tmp.Add(item2);
        tmp.Add(item3);
        tmp.Add(item4);
        tmp.Add(item5);


    }
    
    return tmp;
}
#endregion
    
    #region Melody
    /// <summary>
    /// Adds a song name only if it is new, writes the list back as one comma-joined string, and
    /// then reloads openedSongs from storage. This keeps memory and storage in the same state after
    /// every change.
    /// </summary>
    public void saveOpenedSong(string name)
    {
        if (!openedSongs.Contains(name))
        {
            
            openedSongs.Add(name);
            
            var str = string.Join(",", openedSongs.ToArray());
            
            SPlayerPrefs.SetString("openedSongs", str);
            
        }
        getListOfOpenedSongs();
    }

    /// <summary>
    /// Splits the stored string on commas. An empty stored value leaves the in-memory list
    /// unchanged, so the list Start seeded survives until something is saved.
    /// </summary>
    public void getListOfOpenedSongs()
    {
        if (SPlayerPrefs.GetString("openedSongs") != "")
        {
            var strSplited = SPlayerPrefs.GetString("openedSongs").Split(',');
            openedSongs=strSplited.ToList();
        }
    }

    /// <summary>
    /// Sets each shop button tagged ItemButton from its GameObject name. The name must equal a song
    /// id. Child 0 is shown for a locked song, child 1 for an unlocked one, and child 2 for the
    /// unlocked song that is currently selected.
    /// </summary>
    public void updateShopButtons()
    {
        GameObject[] butts = GameObject.FindGameObjectsWithTag("ItemButton");
    
        updateShopMelodiesText();
       
        foreach (GameObject g in butts) {
       
            if (openedSongs.Contains(g.name) && song == g.name)
            {
                g.transform.GetChild(0).gameObject.SetActive(false);          //closed
                g.transform.GetChild(1).gameObject.SetActive(false);        //open
                g.transform.GetChild(2).gameObject.SetActive(true);         //have selected
            }                                                                                
            else if (openedSongs.Contains(g.name) && song != g.name)
            {
                g.transform.GetChild(0).gameObject.SetActive(false);        //closed
                g.transform.GetChild(1).gameObject.SetActive(true);         //open
                g.transform.GetChild(2).gameObject.SetActive(false);        //have selected
            }
            else
            {
                g.transform.GetChild(0).gameObject.SetActive(true);         //closed
                g.transform.GetChild(1).gameObject.SetActive(false);        //open
                g.transform.GetChild(2).gameObject.SetActive(false);        //have selected
            }

        }

    }
    
    public void updateShopMelodiesText()
    {
        // Both numbers drop by two, matching the mOriginal and mRandom entries that Start seeds
        // into the song list. Example: 12 tagged buttons and 5 unlocked songs display "3 / 10".
        int all = GameObject.FindGameObjectsWithTag("ItemButton").Count() - 2;
        int has = openedSongs.Count() - 2;

        GameObject.FindWithTag("open_closeText").GetComponent<Text>().text = string.Format("{0} / {1}", has, all);
    }

    public  void  getAndPLayRandomMelody()
    {
        // Needs at least one unlocked song besides the two seeded entries. It picks one of the
        // remaining names at random and plays each Melodies clip whose name matches it, so clip
        // names must equal the song ids.
        if (song == "mRandom" && openedSongs.Count>2)
        {
            List<string> tmp = new List<string>(openedSongs);
            
            tmp.Remove("mRandom");
            tmp.Remove("mOriginal");
            var random = tmp[Random.Range(0,tmp.Count)];
            foreach (var item in Sounds.instance.Melodies)
            {
                if (item.name == random)
                {
                    SoundManagerScript.instance.PlaySingle(item);
                }
            }
        }
    }

    public void playEnterMusic()
    {
        // Plays the selected song once the round starts, but only while SoundManager exists and
        // the PlayerPrefs sound flag is "true". Song "mN" maps to Melodies[N - 1]; for example
        // "m12" plays Melodies[11]. Ids above m91 play nothing.
        if (GameObject.Find("SoundManager") != null && PlayerPrefs.GetString("isSoundOn") == "true")
        {
            if (song == "mRandom")
            {
                getAndPLayRandomMelody();
            }
            if (song == "mOriginal")
            {
                SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original_other[0]);
            }
            if (song == "m1")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[0]);
            }
            if (song == "m2")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[1]);
            }
            if (song == "m3")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[2]);
            }
            if (song == "m4")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[3]);
            }
            if (song == "m5")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[4]);
            }
            if (song == "m6")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[5]);
            }
            if (song == "m7")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[6]);
            }
            if (song == "m8")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[7]);
            }
            if (song == "m9")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[8]);
            }
            if (song == "m10")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[9]);
            }
            if (song == "m11")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[10]);
            }
            if (song == "m12")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[11]);
            }
            if (song == "m13")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[12]);
            }
            if (song == "m14")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[13]);
            }
            if (song == "m15")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[14]);
            }
            if (song == "m16")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[15]);
            }
            if (song == "m17")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[16]);
            }
            if (song == "m18")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[17]);
            }
            if (song == "m19")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[18]);
            }
            if (song == "m20")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[19]);
            }
            if (song == "m21")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[20]);
            }
            if (song == "m22")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[21]);
            }
            if (song == "m23")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[22]);
            }
            if (song == "m24")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[23]);
            }
            if (song == "m25")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[24]);
            }
            if (song == "m26")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[25]);
            }
            if (song == "m27")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[26]);
            }
            if (song == "m28")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[27]);
            }
            if (song == "m29")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[28]);
            }
            if (song == "m30")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[29]);
            }
            if (song == "m31")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[30]);
            }
            if (song == "m32")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[31]);
            }
            if (song == "m33")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[32]);
            }
            if (song == "m34")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[33]);
            }
            if (song == "m35")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[34]);
            }
            if (song == "m36")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[35]);
            }
            if (song == "m37")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[36]);
            }
            if (song == "m38")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[37]);
            }
            if (song == "m39")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[38]);
            }
            if (song == "m40")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[39]);
            }
            if (song == "m41")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[40]);
            }
            if (song == "m42")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[41]);
            }
            if (song == "m43")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[42]);
            }
            if (song == "m44")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[43]);
            }
            if (song == "m45")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[44]);
            }
            if (song == "m46")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[45]);
            }
            if (song == "m47")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[46]);
            }
            if (song == "m48")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[47]);
            }
            if (song == "m49")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[48]);
            }
            if (song == "m50")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[49]);
            }
            if (song == "m51")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[50]);
            }
            if (song == "m52")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[51]);
            }
            if (song == "m53")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[52]);
            }
            if (song == "m54")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[53]);
            }
            if (song == "m55")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[54]);
            }
            if (song == "m56")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[55]);
            }
            if (song == "m57")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[56]);
            }
            if (song == "m58")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[57]);
            }
            if (song == "m59")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[58]);
            }
            if (song == "m60")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[59]);
            }
            if (song == "m61")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[60]);
            }
            if (song == "m62")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[61]);
            }
            if (song == "m63")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[62]);
            }
            if (song == "m64")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[63]);
            }
            if (song == "m65")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[64]);
            }
            if (song == "m66")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[65]);
            }
            if (song == "m67")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[66]);
            }
            if (song == "m68")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[67]);
            }
            if (song == "m69")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[68]);
            }
            if (song == "m70")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[69]);
            }
            if (song == "m71")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[70]);
            }
            if (song == "m72")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[71]);
            }
            if (song == "m73")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[72]);
            }
            if (song == "m74")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[73]);
            }
            if (song == "m75")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[74]);
            }
            if (song == "m76")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[75]);
            }
            if (song == "m77")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[76]);
            }
            if (song == "m78")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[77]);
            }
            if (song == "m79")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[78]);
            }
            if (song == "m80")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[79]);
            }
            if (song == "m81")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[80]);
            }
            if (song == "m82")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[81]);
            }
            if (song == "m83")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[82]);
            }
            if (song == "m84")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[83]);
            }
            if (song == "m85")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[84]);
            }
            if (song == "m86")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[85]);
            }
            if (song == "m87")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[86]);
            }
            if (song == "m88")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[87]);
            }
            if (song == "m89")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[88]);
            }
            if (song == "m90")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[89]);
            }
            if (song == "m91")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[90]);
            }
        }
        else
        {
            Debug.Log("SoundManager not Assign or OFF");
        }
    }

    public void playStartMusic()
    {
        // The start sound exists only for the mOriginal song; every other song is silent here.
        if (GameObject.Find("SoundManager") != null && PlayerPrefs.GetString("isSoundOn") == "true")
        {
            if (song == "mOriginal")
            {

                SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original_other[1]);

            }
        }
        else
        {
            Debug.Log("SoundManager not Assign or OFF");
        }
    }

    /// <summary>
    /// Called on each stack. For mOriginal it plays one clip of a 12-step cycle over Original[0..5]
    /// in the order 0,1,2,0,1,2,3,4,5,3,4,5. At step 12 nextNote returns to 1 so the pattern
    /// repeats.
    /// </summary>
    private void playMusic()
    {
        if (GameObject.Find("SoundManager") != null && PlayerPrefs.GetString("isSoundOn") == "true")
        {
            if (song == "mOriginal")
            {
                if (nextNote == 1)
                
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[0]);
                    nextNote++;
                   
                }
                
                else if (nextNote == 2)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[1]);
                    nextNote++;
                }
                
                else if (nextNote == 3)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[2]);
                    nextNote++;
                }
                
                else if (nextNote == 4)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[0]);
                    nextNote++;
                }

                else if (nextNote == 5)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[1]);
                    nextNote++;
                }
                
                else if (nextNote == 6)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[2]);
                    nextNote++;
                }
                
                else if (nextNote == 7)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[3]);
                    nextNote++;
                }
                
                else if (nextNote == 8)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[4]);
                    nextNote++;
                }
                
                else if (nextNote == 9)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[5]);
                    nextNote++;
                }
                
                else if (nextNote == 10)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[3]);
                    nextNote++;
                }
                
                else if (nextNote == 11)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[4]);
                    nextNote++;
                }
                
                                
                else if (nextNote == 12)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[5]);
                    nextNote = 1;
                }

            }
        }
        else
        {
            Debug.Log("SoundManager not Assign");
        }
    }
    #endregion

    /// <summary>
    /// Prepares and spawns the next block. It picks the prefab for modes 4 to 6, runs the score
    /// milestones, and instantiates at the current spawn point. StackBlock calls it before adding
    /// to Score, so it sees the score from before this stack; for example the 15-point colour
    /// change fires on the stack that takes Score from 15 to 16.
    /// </summary>
    public void SpawnBlock()
    {
        if (currentGameMode == 4)
        {
            // Modes 4 to 6 reroll until the pick differs from the last stacked block. The
            // "(Clone)" suffix is added because lastBlockName holds an instance name. The loop
            // needs the array to hold more than one name.
            do
            {
                randomBlock = GameModeParts.instance.Match3Blocks[Random.Range(0,GameModeParts.instance.Match3Blocks.Length)];
                randomBlockName = randomBlock.name + "(Clone)";
                
            } while (lastBlockName == randomBlockName);

            Block = randomBlock;
        }
        
        if (currentGameMode == 5)
        {
            do
            {
                randomBlock = GameModeParts.instance.MatchRingsBlocks[Random.Range(0,GameModeParts.instance.MatchRingsBlocks.Length)];
                randomBlockName = randomBlock.name + "(Clone)";
                
            } while (lastBlockName == randomBlockName);

            Block = randomBlock;
        }
        
        if (currentGameMode == 6)
        {
            do
            {
                randomBlock = GameModeParts.instance.ThinkerBlocks[Random.Range(0,GameModeParts.instance.ThinkerBlocks.Length)];
                randomBlockName = randomBlock.name + "(Clone)";
                
            } while (lastBlockName == randomBlockName);

            Block = randomBlock;
            
            // Once the previous stage is done, the next one begins when the following block
            // spawns, and the phrase panel slides down out of view over 1 second, even while
            // paused.
            if (isStageComplete)
            {
                GenerateStage();
                
                PhraseBlock.transform.DOMove((new Vector3(0, -2.5f, 0.2f)), 1, false).SetUpdate(true);
            }
        }
       
        
        
        
        
        
        // Every 15 points the background moves to a new colour. The running fade is stopped by
        // name first, which works because it was also started by name, so two fades never fight
        // over the camera colour.
        if (Score % 15 == 0 && Score!=0 )
        {
            StopCoroutine("LerpColor");
            GenerateRandomColor();
            StartCoroutine("LerpColor");
        }

        
        
        // The mode's growth milestone. Mode 3 adds deltaGenerateBoardBlock / 2 mass to every
        // Board-tagged body once at least 8 blocks are stacked; that is integer division, so 2 / 2
        // = 1. Modes 0 to 2 add a board block on each side instead.
        if (Score % deltaGenerateBoardBlock == 0 && Score!=0)
        {
            if (currentGameMode == 3)
            {
                if (AllBlocks.transform.childCount >=8)
                {

                    
                    foreach (var item in GameObject.FindGameObjectsWithTag("Board"))
                    {
                        item.GetComponent<Rigidbody>().mass += deltaGenerateBoardBlock/2;
                        
                    }
                }

            }
            
            else if(currentGameMode != 4 && currentGameMode != 5 && currentGameMode != 6)
            {
               
                AddBoardBlocksDynamic();

            }

            // Below 150 points each milestone raises the global sleep threshold. Example: mode 1
            // starts at 0.01 and adds 0.008 every 12 points.
            if (Score < 150)
            {
                Physics.sleepThreshold = Physics.sleepThreshold + deltaSleepThresholdProgress;
            }
        }

        // Mode 3 only: every 4 points, two different stacked blocks are marked, faded to red and
        // destroyed 1.2 s later. The index range excludes the last child, which is the block just
        // stacked, so a fresh block is never picked.
        if (Score % 4 ==0 && Score != 0 && AllBlocks.transform.childCount >= 4 && currentGameMode == 3)
        {
            for (int i = 0; i < 2; i++)
            {
                var item = AllBlocks.transform.GetChild(Random.Range(0, AllBlocks.transform.childCount-1)).gameObject;
                while (AllBlocksForDestroy.Contains(item))
                {
                    item = AllBlocks.transform.GetChild(Random.Range(0, AllBlocks.transform.childCount-1)).gameObject;
                }
                AllBlocksForDestroy.Add(item);
            }
            StartCoroutine(FadeMarkedBlocksToRed());
            StartCoroutine(DestroyMarkedBlocks());
            
        }
        
        // Every 14 points the player earns one crystal.
        if (Score % 14 == 0 && Score != 0)
        {
            AddCrystals(1);
        }
        
        
        // The outgoing block changes tag from Block to PreviousBlock; MakeAllKinematic and
        // MakeAllUnKinematic find stacked blocks by that tag.
        if (newBlock != null && newBlock.tag == "Block")
        {
            newBlock.tag = "PreviousBlock";
        }

        
        if (isLeft)
        {
            // The new block is parented under AllBlocks, which RestartGame clears and the mode 3
            // milestones count. Mode 2 keeps the prefab's colours, mode 3 uses the shared round
            // colour, and modes 0 and 1 roll a new colour for each block.
            newBlock = Instantiate(Block, LeftSpawnPos, Quaternion.identity);

            newBlock.transform.parent = AllBlocks.transform;
            if (currentGameMode != 2)
            {
                if (currentGameMode == 3)
                {
                    newBlock.GetComponent<MeshRenderer>().material.color = blockColor;
                }
                else if (currentGameMode != 4 && currentGameMode != 5 && currentGameMode != 6)
                {
                    generateBlockRandomColor();
                    newBlock.GetComponent<MeshRenderer>().material.color = blockColor;

                }
            }

            newBlock.AddComponent<movator>();
            
            isLeft = false;
        }
        else
        {
            newBlock = Instantiate(Block, RightSpawnPos, Quaternion.identity);

            newBlock.transform.parent = AllBlocks.transform;
            if (currentGameMode != 2)
            {
                if (currentGameMode == 3)
                {
                    newBlock.GetComponent<MeshRenderer>().material.color = blockColor;
                }
                else if (currentGameMode != 4 && currentGameMode != 5 && currentGameMode != 6)
                {
                    generateBlockRandomColor();
                    newBlock.GetComponent<MeshRenderer>().material.color = blockColor;
                }
            }

            newBlock.AddComponent<movator>();
            
            isLeft = true;
        }

        // Modes 5 and 6 set the new block's movator speed to 2.3.
        if (currentGameMode == 5 || currentGameMode == 6)
        {
            newBlock.GetComponent<movator>().speed = 2.3f;
        }
    }

  /// <summary>
  /// Shows "+N" on UI child 6, toggling it off and on to restart it, and adds the crystals to the
  /// stored coin total. The total is read back from storage before it is written to UI child 8, so
  /// the display always matches what was saved.
  /// </summary>
  public void AddCrystals(int crystals)
    {
        
        GameObject UI = GameObject.FindGameObjectWithTag("UI");
        Transform g = UI.transform.GetChild(6);
        Transform g2 = UI.transform.GetChild(8);
        
        g.gameObject.GetComponent<Text>().text = "+" + crystals.ToString();
        g.gameObject.SetActive(false);
        g.gameObject.SetActive(true);
        
        coins += crystals;
        SPlayerPrefs.SetInt("coins", coins);
        
        coins = SPlayerPrefs.GetInt("coins");

        g2.gameObject.GetComponent<Text>().text = coins.ToString();
    }

   /// <summary>
   /// Raises both spawn points by the mode's step and starts a camera move by the same amount.
   /// Example: mode 1 moves from 1.5 to 1.512 per stack.
   /// </summary>
   public void  ChangeYpos()
   {
       currentYpos += deltaCurrentYpos;

       LeftSpawnPos = new Vector3(LeftSpawnPos.x, currentYpos, LeftSpawnPos.z );
       RightSpawnPos = new Vector3(RightSpawnPos.x, currentYpos, RightSpawnPos.z );
       
       StartCoroutine(ChangeCameraPos());
   }

   /// <summary>
   /// Each call moves the camera toward a target set once at the start. Outside mode 6 the target
   /// is deltaCurrentYpos + 0.001 above the current height. The lerp factor elapsed / 0.2 reaches 1
   /// after 0.2 s, after which the camera stays on the target until the 1 s loop ends. Quick stacks
   /// start overlapping runs that fight over the camera, and the last target set wins.
   /// </summary>
   public IEnumerator ChangeCameraPos()
   {
       float elapsedTime = 0f;
       Vector3 temp = Camera.main.gameObject.transform.position;
       if (currentGameMode == 6 )
       {
           temp.y += deltaCurrentYpos;
       }
       else
       {
           temp.y += deltaCurrentYpos + 0.001f;
       }
       

       while(elapsedTime < 1f)
       {
           Vector3 tempPos = Vector3.Lerp(Camera.main.gameObject.transform.position, 
               temp,
               elapsedTime / 0.2f);
           Camera.main.gameObject.transform.position = tempPos;
           elapsedTime += Time.deltaTime;
           yield return new WaitForEndOfFrame();
       }
   }
   
    /// <summary>
    /// Releases the held block so physics takes over. In modes 4 to 6 it enables BlockScript and
    /// records the name that SpawnBlock must avoid next. It then enables the collider and removes
    /// movator before raising the spawn point and spawning the next block. The score rises only
    /// after that spawn.
    /// </summary>
    public void StackBlock()
    {
        playMusic();
        newBlock.GetComponent<Rigidbody>().isKinematic = false;

        if (currentGameMode == 4)
        {
            newBlock.GetComponent<BlockScript>().enabled = true;
            lastBlockName = newBlock.name;

            
        }
        
        if (currentGameMode == 5 || currentGameMode == 6)
        {
            newBlock.GetComponent<BlockScript>().enabled = true;
            lastBlockName = newBlock.name;

            
        }
        newBlock.GetComponent<BoxCollider>().enabled = true;

        
        Destroy(newBlock.GetComponent<movator>());
        ChangeYpos();
        SpawnBlock();

        if (newBlock != null)
        {
            Score += 1;
            ScoreText.text = Score.ToString();

            // A new best is handed to the helper each time the score passes the stored best.
            if (Score > BestScore)
            {
                gameHelpers.setBestScore(Score);
            
            }
          
        }
     
    }

    /// <summary>
    /// Grows each side of the board by one block. It finds the newest left and right blocks by
    /// their Previous… tags and places a BoardBlock deltaBoardBlockYPos above each, under the same
    /// parent, joined to it by a FixedJoint. The Previous tag then moves to the new block. Both
    /// tagged objects must exist, or g is null and this throws.
    /// </summary>
    public void AddBoardBlocksDynamic()
    {
        GameObject g = GameObject.FindGameObjectWithTag("PreviousBoardBlockLeft");

        
        Vector3 pos = new Vector3(g.transform.position.x, g.transform.position.y + deltaBoardBlockYPos, g.transform.position.z);

        // The old block's local rotation is zeroed before its z is copied, so the new block always
        // gets a z angle of 0.
        g.transform.localEulerAngles = Vector3.zero;
        
        GameObject currentBlock = Instantiate(BoardBlock, pos, Quaternion.identity);

        
        currentBlock.transform.parent = g.transform.parent;
        currentBlock.transform.localEulerAngles = new Vector3(0, 0, g.transform.localEulerAngles.z);
        currentBlock.AddComponent<FixedJoint>();
        currentBlock.GetComponent<FixedJoint>().connectedBody = g.GetComponent<Rigidbody>();
        
        currentBlock.tag = "PreviousBoardBlockLeft";
        g.tag = "BoardBlock";


        
        
        
        GameObject g2 = GameObject.FindGameObjectWithTag("PreviousBoardBlockRight");

        
        Vector3 pos2 = new Vector3(g2.transform.position.x, g2.transform.position.y + deltaBoardBlockYPos, g2.transform.position.z);

        g2.transform.localEulerAngles = Vector3.zero;
        
        GameObject currentBlock2 = Instantiate(BoardBlock, pos2, Quaternion.identity);

        currentBlock2.transform.parent = g2.transform.parent;
        currentBlock2.transform.localEulerAngles = new Vector3(0, 0, g2.transform.localEulerAngles.z);
        currentBlock2.AddComponent<FixedJoint>();
        currentBlock2.GetComponent<FixedJoint>().connectedBody = g2.GetComponent<Rigidbody>();

        currentBlock2.tag = "PreviousBoardBlockRight";
        g2.tag = "BoardBlock";

        
    }

   /// <summary>
   /// Hue is random within 0.01–0.99, with fixed saturation 0.6 and value 0.5, so background
   /// colours differ in hue but share brightness.
   /// </summary>
   public void GenerateRandomColor()
    {
        RandomColorForLerp = Color.HSVToRGB(Random.Range(0.01f, 0.99f), 0.6f, 0.5f);
    }
   
   /// <summary>
   /// Lerps the camera background and the best-score board material toward the colour chosen when
   /// the run started. t grows by Time.deltaTime per step, so the fade ends after about one second.
   /// Because each step lerps from the already-moved colour, the change is front-loaded.
   /// </summary>
   public IEnumerator LerpColor()
   {
       float progress = 0;  
       var endColor = RandomColorForLerp;
       
       while(progress <1)
       {
           
           Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, endColor, progress);
           bestManBoardMaterial.color = Color.Lerp(bestManBoardMaterial.color, endColor, progress);
           progress += Time.deltaTime;
           yield return new WaitForSeconds(smoothness);
       }
   }
    

    /// <summary>
    /// Sets the sleep threshold of every stacked block to 1; it does not touch isKinematic.
    /// </summary>
    public void MakeAllKinematic()
    {
        foreach (var block in GameObject.FindGameObjectsWithTag("PreviousBlock"))
        {
            block.GetComponent<Rigidbody>().sleepThreshold = 1;
        }
    }

    /// <summary>
    /// Lets every stacked block move under physics again by clearing isKinematic.
    /// </summary>
    public void MakeAllUnKinematic()
    {
        foreach (var block in GameObject.FindGameObjectsWithTag("PreviousBlock"))
        {
            block.GetComponent<Rigidbody>().isKinematic = false;
            
        }
    }
    public Coroutine lastLerpCylinderColor;
    public Coroutine lastLerpCylinder2Color;
    public Color currentColor;

    /// <summary>
    /// During play, maps the board's z tilt to a cylinder tint in 5° bands up to 25° each way.
    /// Example: a tilt of 12° or of 347° gives the (255,165,165) tint. Angles from 25° to 335°
    /// match no band and keep the current tint. A new tint starts only when the previous tint run
    /// has finished.
    /// </summary>
    void Update()
       {
        if (isGameOn)
        {
            if (onlyBoard.transform.localEulerAngles.z >= 5 && onlyBoard.transform.localEulerAngles.z < 10 &&
                ChangedColorCylinder)
            {
                ChangedColorCylinder = false;
                lastLerpCylinderColor = StartCoroutine(LerpCylinderColor(new Color32(255, 206, 206, 255)));

            }
            else if (onlyBoard.transform.localEulerAngles.z >= 10 && onlyBoard.transform.localEulerAngles.z < 15 &&
                     ChangedColorCylinder)
            {
                ChangedColorCylinder = false;
                lastLerpCylinderColor = StartCoroutine(LerpCylinderColor(new Color32(255, 165, 165, 255)));

            }
            else if (onlyBoard.transform.localEulerAngles.z >= 15 && onlyBoard.transform.localEulerAngles.z < 20 &&
                     ChangedColorCylinder)
            {
                ChangedColorCylinder = false;
                lastLerpCylinderColor = StartCoroutine(LerpCylinderColor(new Color32(255, 135, 135, 255)));

            }
            else if (onlyBoard.transform.localEulerAngles.z >= 20 && onlyBoard.transform.localEulerAngles.z < 25 &&
                     ChangedColorCylinder)
            {
                ChangedColorCylinder = false;
                lastLerpCylinderColor = StartCoroutine(LerpCylinderColor(new Color32(255, 100, 100, 255)));

            }
            else if (onlyBoard.transform.localEulerAngles.z >= 0 && onlyBoard.transform.localEulerAngles.z < 5 &&
                     ChangedColorCylinder)
            {
                // Euler angles run from 0 to 360, so a small tilt to the other side appears as
                // 355–360 instead of a negative number. Both ranges near 0 reset the tint to
                // white.
                ChangedColorCylinder = false;
                lastLerpCylinderColor = StartCoroutine(LerpCylinderColor(new Color32(255, 255, 255, 255)));
            }


            else if (onlyBoard.transform.localEulerAngles.z > 355 && onlyBoard.transform.localEulerAngles.z <= 360 &&
                     ChangedColorCylinder)
            {
                ChangedColorCylinder = false;
                lastLerpCylinderColor = StartCoroutine(LerpCylinderColor(new Color32(255, 255, 255, 255)));
            }
            else if (onlyBoard.transform.localEulerAngles.z > 350 && onlyBoard.transform.localEulerAngles.z <= 355 &&
                     ChangedColorCylinder)
            {
                ChangedColorCylinder = false;
                lastLerpCylinderColor = StartCoroutine(LerpCylinderColor(new Color32(255, 206, 206, 255)));

            }
            else if (onlyBoard.transform.localEulerAngles.z > 345 && onlyBoard.transform.localEulerAngles.z <= 350 &&
                     ChangedColorCylinder)
            {
                ChangedColorCylinder = false;
                lastLerpCylinderColor = StartCoroutine(LerpCylinderColor(new Color32(255, 165, 165, 255)));

            }
            else if (onlyBoard.transform.localEulerAngles.z > 340 && onlyBoard.transform.localEulerAngles.z <= 345 &&
                     ChangedColorCylinder)
            {
                ChangedColorCylinder = false;
                lastLerpCylinderColor = StartCoroutine(LerpCylinderColor(new Color32(255, 135, 135, 255)));

            }
            else if (onlyBoard.transform.localEulerAngles.z > 335 && onlyBoard.transform.localEulerAngles.z <= 340 &&
                     ChangedColorCylinder)
            {
                ChangedColorCylinder = false;
                lastLerpCylinderColor = StartCoroutine(LerpCylinderColor(new Color32(255, 100, 100, 255)));

            }

            // Mode 3 checks the second board the same way, using its own flag and coroutine.
            if (currentGameMode == 3)
            {
                if (onlyBoard2.transform.localEulerAngles.z >= 5 && onlyBoard2.transform.localEulerAngles.z < 10 &&
                    ChangedColorCylinder2)
                {
                    ChangedColorCylinder2 = false;
                    lastLerpCylinder2Color = StartCoroutine(LerpCylinder2Color(new Color32(255, 206, 206, 255)));
                }
                else if (onlyBoard2.transform.localEulerAngles.z >= 10 && onlyBoard2.transform.localEulerAngles.z < 15 &&
                         ChangedColorCylinder2)
                {
                    ChangedColorCylinder2 = false;
                    lastLerpCylinder2Color = StartCoroutine(LerpCylinder2Color(new Color32(255, 165, 165, 255)));
                }
                else if (onlyBoard2.transform.localEulerAngles.z >= 15 && onlyBoard2.transform.localEulerAngles.z < 20 &&
                         ChangedColorCylinder2)
                {
                    ChangedColorCylinder2 = false;
                    lastLerpCylinder2Color = StartCoroutine(LerpCylinder2Color(new Color32(255, 135, 135, 255)));
                }
                else if (onlyBoard2.transform.localEulerAngles.z >= 20 && onlyBoard2.transform.localEulerAngles.z < 25 &&
                         ChangedColorCylinder2)
                {
                    ChangedColorCylinder2 = false;
                    lastLerpCylinder2Color = StartCoroutine(LerpCylinder2Color(new Color32(255, 100, 100, 255)));
                }
                else if (onlyBoard2.transform.localEulerAngles.z >= 0 && onlyBoard2.transform.localEulerAngles.z < 5 &&
                         ChangedColorCylinder2)
                {
                    ChangedColorCylinder2 = false;
                    lastLerpCylinder2Color = StartCoroutine(LerpCylinder2Color(new Color32(255, 255, 255, 255)));
                }


                else if (onlyBoard2.transform.localEulerAngles.z > 355 &&
                         onlyBoard2.transform.localEulerAngles.z <= 360 && ChangedColorCylinder2)
                {
                    ChangedColorCylinder2 = false;
                    lastLerpCylinder2Color = StartCoroutine(LerpCylinder2Color(new Color32(255, 255, 255, 255)));
                }
                else if (onlyBoard2.transform.localEulerAngles.z > 350 &&
                         onlyBoard2.transform.localEulerAngles.z <= 355 && ChangedColorCylinder2)
                {
                    ChangedColorCylinder2 = false;
                    lastLerpCylinder2Color = StartCoroutine(LerpCylinder2Color(new Color32(255, 206, 206, 255)));
                }
                else if (onlyBoard2.transform.localEulerAngles.z > 345 &&
                         onlyBoard2.transform.localEulerAngles.z <= 350 && ChangedColorCylinder2)
                {
                    ChangedColorCylinder2 = false;
                    lastLerpCylinder2Color = StartCoroutine(LerpCylinder2Color(new Color32(255, 165, 165, 255)));
                }
                else if (onlyBoard2.transform.localEulerAngles.z > 340 &&
                         onlyBoard2.transform.localEulerAngles.z <= 345 && ChangedColorCylinder2)
                {
                    ChangedColorCylinder2 = false;
                    lastLerpCylinder2Color = StartCoroutine(LerpCylinder2Color(new Color32(255, 135, 135, 255)));
                }
                else if (onlyBoard2.transform.localEulerAngles.z > 335 &&
                         onlyBoard2.transform.localEulerAngles.z <= 340 && ChangedColorCylinder2)
                {
                    ChangedColorCylinder2 = false;
                    lastLerpCylinder2Color = StartCoroutine(LerpCylinder2Color(new Color32(255, 100, 100, 255)));
                }
            }
       }
       }

    /// <summary>
    /// Fades every marked block toward red. The step is 0.01 per 0.02 s wait, so a full fade would
    /// take about 2 s. DestroyMarkedBlocks destroys the blocks after 1.2 s, and the first destroyed
    /// entry found then ends this loop.
    /// </summary>
    private IEnumerator FadeMarkedBlocksToRed()
    {
        // At 0.01 per step and 0.02 s per wait the lerp factor would need 100 steps. It also
        // compounds, because each step starts from the colour already applied.
        float progress = 0;
        var increment = 0.01f;
        while (progress < 1)
        {
            foreach (var item in AllBlocksForDestroy)
            {
                if (item != null)
                {
                    item.GetComponent<MeshRenderer>().material.color = Color.Lerp(item.GetComponent<MeshRenderer>().material.color, 
                        new Color32( 255,   100,   100, 255), progress);
                }

                else
                {
                    // If any marked block has been destroyed, the whole fade stops, including for
                    // the blocks still present.
                    yield break;
                }
            }

            progress += increment;
            yield return new WaitForSeconds(0.02F);
        }
    }

    /// <summary>
    /// Destroys every marked block after 1.2 s and clears the list, so the next milestone can pick
    /// from all stacked blocks again.
    /// </summary>
    private IEnumerator DestroyMarkedBlocks()
    {
        yield return new WaitForSeconds(1.2f);
        foreach (var item in AllBlocksForDestroy)
        {
            Destroy(item);
        }
        AllBlocksForDestroy.Clear();
    }

    /// <summary>
    /// Lerps the first cylinder toward endColor in about 20 steps, with the factor growing by 0.05
    /// each step. At the end the flag is set again so Update can start the next tint. If the
    /// cylinder is gone the coroutine stops early and the flag stays false.
    /// </summary>
    public IEnumerator LerpCylinderColor(Color32 endColor)
    {
        float progress = 0;
        var increment = 0.049999997f;
        while (progress <1)
        {
            if (nCylinder != null)
            {
                nCylinder.GetComponent<Renderer>().material.color = Color.Lerp(nCylinder.GetComponent<Renderer>().material.color, endColor , progress);

            }
            else
            {
                yield break;
            }
            progress += increment;

            yield return new WaitForSeconds(smoothness);

        }
        ChangedColorCylinder = true;
    }
   
    /// <summary>
    /// Same tint routine for mode 3's second cylinder, releasing its own flag when done.
    /// </summary>
    public IEnumerator LerpCylinder2Color(Color32 endColor)
    {
        float progress = 0;
        var increment = 0.049999997f;
        while (progress <1)
        {
            if (nCylinder2 != null)
            {
                nCylinder2.GetComponent<Renderer>().material.color = Color.Lerp(nCylinder2.GetComponent<Renderer>().material.color, endColor , progress);

            }
            else
            {
                yield break;
            }
            progress += increment;

            yield return new WaitForSeconds(smoothness);

        }

        ChangedColorCylinder2 = true;
    }
    
    #region StageVars

    /// <summary>
    /// Number of the current mode 6 stage; GenerateStage increments it before rolling difficulty
    /// and totals.
    /// </summary>
    [HideInInspector]
    public int stageNumber;
    
    /// <summary>
    /// Items still needed for each goal slot. Slots a stage does not use hold 0.
    /// </summary>
    [HideInInspector]
    public int GoalBlockCount_1;
    
    [HideInInspector]
    public int GoalBlockCount_2;
    
    [HideInInspector]
    public int GoalBlockCount_3;
        
    [HideInInspector]
    public int GoalBlockCount_4;
        
    [HideInInspector]
    public int GoalBlockCount_5;
    /// <summary>
    /// Prefab names of this stage's goals. Its count tells UpdateGoalBlocksCounts how many icons to
    /// update, and SpawnGoalStageBlock uses it to reject duplicate names.
    /// </summary>
    [HideInInspector] 
    public List<string> GoalBlocks = new List<string>();

    /// <summary>
    /// Icon instances for goal slots 1 to 5, filled in the order of GenerateStage's position list.
    /// </summary>
    [HideInInspector]
    public GameObject goalBlock_1;
    
    [HideInInspector]
    public GameObject goalBlock_2;
    
    [HideInInspector]
    public GameObject goalBlock_3;
    
    [HideInInspector]
    public GameObject goalBlock_4;
    
    [HideInInspector]
    public GameObject goalBlock_5;
    
    [HideInInspector]
    private bool isStageComplete;

    [HideInInspector] 
    public bool isContinued;

    #endregion

    /// <summary>
    /// Blocks marked for fading and removal in mode 3. DestroyMarkedBlocks clears it after
    /// destroying them, and RestartGame clears it after stopping the coroutines.
    /// </summary>
    private List<GameObject> AllBlocksForDestroy = new List<GameObject>();

    /// <summary>
    /// Parent of every spawned block; RestartGame empties it and SpawnBlock counts its children.
    /// </summary>
    public GameObject AllBlocks;

    /// <summary>
    /// Gates the tilt checks in Update. Start and RestartGame set it to false; nothing here sets it
    /// to true.
    /// </summary>
    public bool isGameOn;
    

    public float InitMass;

}
