/*
 * Drives the menu and in-game buttons by toggling panels under the object tagged "UI" and changing
 * state on the object tagged "GameController" and its helper components. Those components are
 * looked up once in Start, and every other handler needs them. Time.timeScale and the
 * TouchController component are switched together, so pausing freezes time and blocks input. Game
 * mode 0 to 6 is an integer on the controller: arrows step it, Update shows its label and arrows,
 * and StartButton stores it. Each action also reports a named analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Threading.Tasks;
using TMPro;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;

/// <summary>
/// Button handlers for the UI; Unity calls Awake, Start and Update, and the public methods are
/// wired to buttons.
/// </summary>
public class Buttons : MonoBehaviour
{
    /// <summary>
    /// Taken in Start from the object tagged "GameController"; almost every handler dereferences
    /// it.
    /// </summary>
    private GameController gameController;
    /// <summary>
    /// Sibling component of gameController, used for best score, game over and the continue
    /// countdown.
    /// </summary>
    private GameHelpers gameHelpers;
    private PG_And_GC_controller pg_and_gc_controller;
    /// <summary>
    /// Left and right arrows for cycling game modes; Update shows or hides them at the ends of the
    /// range.
    /// </summary>
    public GameObject leftChangeModeButton;
    public GameObject GameModeNameText;
    public GameObject rightChangeModeButton;
    /// <summary>
    /// In-game pause button; hidden while any pause panel is open and shown again on resume.
    /// </summary>
    public GameObject pauseButton;
    /// <summary>
    /// Awake seeds preferences before Start reads them.
    /// </summary>
    void Awake()
    {

        // On a first launch the last-open time is set to now, so Start sees almost no elapsed time
        // and offers no inactivity bonus.
        if(SPlayerPrefs.GetString("lastTimeOpenedGame") == "")
        {
            // Seconds since the Unix epoch, truncated to int; Start computes the same value to
            // compare against it.
            int now = (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
            SPlayerPrefs.SetString("lastTimeOpenedGame", now.ToString());
        } 
        

        // Starts the claim counter at 0 so the increment in GetButtonClicked begins from a known
        // value.
        if(SPlayerPrefs.GetString("getButtonClicked") == "")
        {
            SPlayerPrefs.SetInt("getButtonClicked", 0);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Finds the controller object by tag and takes all three components from it; if the tag is
        // missing they stay null.
        GameObject gameControllerObj = GameObject.FindWithTag("GameController");
        if(gameControllerObj != null){
            gameController = gameControllerObj.GetComponent<GameController>();
            gameHelpers =  gameControllerObj.GetComponent<GameHelpers>();
            pg_and_gc_controller =  gameControllerObj.GetComponent<PG_And_GC_controller>();
        }

        if(gameController == null)
        {
            Debug.Log("Cannot find 'GameController' script");
        }
        // Hides the message popup first, so at most one message is shown. If both checks below
        // fire, the crystals text written later replaces "FREE MELODY" in the same popup.
        CloseMessagePopUpScreen();
        ShowFreeMelodyPopUp();
        

        // Same epoch-seconds formula as in Awake, so the two values can be compared directly.
        int now = (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;

        int oldTimeStamp;
        // If the stored text does not parse, oldTimeStamp stays 0 and the check below passes, so
        // the bonus is shown.
        int.TryParse(SPlayerPrefs.GetString("lastTimeOpenedGame"), out oldTimeStamp);


        // Shows the bonus when at least 260000 seconds (about three days) have passed since the
        // last launch. Example: stored 1000, now 261000, and 1000 + 260000 <= 261000, so the popup
        // opens.
        if(oldTimeStamp + 260000 <= now)
        {
            // Mixed case is fine here because ShowMessagePopUpScreen upper-cases it to "20
            // CRYSTALS", the text GetButtonClicked looks for.
            ShowMessagePopUpScreen("20 Crystals");
            Debug.Log("ShowMessagePopUpScreen");
            Kochava.Event bonusPopUpEvent = new Kochava.Event(Kochava.EventType.View);
            bonusPopUpEvent.name = "BonusPopUpShowingAfter3DaysINactive";
            Kochava.Tracker.SendEvent(bonusPopUpEvent);

            // Both branches store now, so the gap is measured from the latest launch, not from the
            // last bonus.
            SPlayerPrefs.SetString("lastTimeOpenedGame", now.ToString());
        }
        else
        {
            SPlayerPrefs.SetString("lastTimeOpenedGame", now.ToString());
        }
        

    }

    /// <summary>
    /// Runs every frame to keep the mode label and arrows in step with currentGameMode, however it
    /// was changed.
    /// </summary>
    void Update()
    {
        // Mode 0 is the lowest, so only the right arrow shows; mode 6 below is the highest and
        // hides the right arrow. Values outside 0 to 6 leave the label and arrows as they were.
        if (gameController.currentGameMode == 0)
        {
            GameModeNameText.GetComponent<Text>().text  = "ORIGINAL" ;
            leftChangeModeButton.SetActive(false);
            rightChangeModeButton.SetActive(true);
        }else if (gameController.currentGameMode == 1)
        {
            GameModeNameText.GetComponent<Text>().text  = "MODERN" ;
            leftChangeModeButton.SetActive(true);
            rightChangeModeButton.SetActive(true);

        }else if (gameController.currentGameMode == 2)
        {
            GameModeNameText.GetComponent<Text>().text  = "Merry Christmas" ;
            leftChangeModeButton.SetActive(true);
            rightChangeModeButton.SetActive(true);

        }else if (gameController.currentGameMode == 3)
        {
            GameModeNameText.GetComponent<Text>().text  = "DOUBLE" ;
            leftChangeModeButton.SetActive(true);
            rightChangeModeButton.SetActive(true);

        }else if (gameController.currentGameMode == 4)
        {
            GameModeNameText.GetComponent<Text>().text  = "MATCH 2" ;
            leftChangeModeButton.SetActive(true);
            rightChangeModeButton.SetActive(true);

        }else if (gameController.currentGameMode == 5)
        {
            GameModeNameText.GetComponent<Text>().text  = "EXPERT" ;
            leftChangeModeButton.SetActive(true);
            rightChangeModeButton.SetActive(true);

        }else if (gameController.currentGameMode == 6)
        {
            GameModeNameText.GetComponent<Text>().text  = "THINKER" ;
            leftChangeModeButton.SetActive(true);
            rightChangeModeButton.SetActive(false);

        }


    }

    /// <summary>
    /// Switches from the menu to gameplay, sets up the score display for the chosen mode and starts
    /// the round.
    /// </summary>
    public void StartButton()
    {
        gameController.isGameOn = true;      
        // The "UI" object's child 0 is the panel hidden here and by showShop, child 1 the gameplay
        // canvas, and child 2 the shop panel.
        GameObject Canvas = GameObject.FindGameObjectWithTag("UI");
        Canvas.transform.GetChild(0).gameObject.SetActive(false);
        Transform gameplayCanvas = Canvas.transform.GetChild(1);
        gameplayCanvas.gameObject.SetActive(true);

        // The score label is reset before SpawnBlock creates the first block of the round.
        gameController.ScoreText.text = "0";
        gameController.SpawnBlock();



        // Mode 6 shows the score higher and shorter (y 864, height 80) and builds stage 0 with
        // GenerateStage. Other modes use y 764, height 160 and hide the stage and phrase blocks.
        if(gameController.currentGameMode == 6)
        {
            gameController.ScoreText.enabled = true;
            // Clears the continue flag that ContinueGameAfteDieButton sets, but only in this mode.
            gameController.isContinued = false;
            gameController.stageNumber = 0;
            gameController.ScoreText.transform.localPosition = new Vector3(0, 864, 0);
            gameController.ScoreText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2 (400, 80);
            gameController.GenerateStage();
            


           
        }
        else
        {
            gameController.ScoreText.transform.localPosition = new Vector3(0, 764, 0);
            gameController.ScoreText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2 (400, 160);
            gameController.ScoreText.enabled = true;
            gameController.StageBlock.SetActive(false);
            gameController.PhraseBlock.SetActive(false);

            

           
        }
        // Turns input on for the new round; pauseGame and the continue pause turn it off.
        gameObject.GetComponent<TouchController>().enabled = true;

        // Puts the board rotation back to zero, so a new round starts level.
        gameController.Board.transform.localEulerAngles = Vector3.zero;
       

        // Saves the chosen mode so it is still known on a later launch.
        SPlayerPrefs.SetInt("currentGameMode", gameController.currentGameMode);
        // Resets time scale, since a pause panel may have left it at 0.
        Time.timeScale = 1f;
        GetComponent<TouchController>().enabled = true;
        // Gameplay children 2 and 3 are the panels that pauseGame and pauseGameBeforeContinue
        // open, so starting a round closes both.
        Transform startScreen = gameplayCanvas.GetChild(2);
        Transform shopScreen = gameplayCanvas.GetChild(3);
        startScreen.gameObject.SetActive(false);
        shopScreen.gameObject.SetActive(false);
        pauseButton.SetActive(true);
        gameController.playStartMusic();

        // Runs the fetch on a thread-pool thread without awaiting it, so StartButton returns
        // before it finishes.
        Task.Run(() =>pg_and_gc_controller.GetTodayFromGC_or_PG_async());

        //play game mode event
        Kochava.Event eventStart = new Kochava.Event(Kochava.EventType.LevelComplete);
        // The mode number is sent as the event's level so mode choices can be counted.
        eventStart.name = "SelectedGameModeOnStartButtonClicked";
        eventStart.level = gameController.currentGameMode.ToString();
        Kochava.Tracker.SendEvent(eventStart);

    }

    /// <summary>
    /// Freezes time-scaled gameplay by setting timeScale to 0, opens the pause panel (gameplay
    /// child 2) and disables touch input.
    /// </summary>
    public void pauseGame()
    {
        
        pauseButton.SetActive(false);
        Time.timeScale = 0f;

        Transform pauseButtons = GameObject.FindGameObjectWithTag("UI").transform.GetChild(1).GetChild(2);

        pauseButtons.gameObject.SetActive(true);
        gameObject.GetComponent<TouchController>().enabled = false;

    }
    /// <summary>
    /// Undoes pauseGame in the opposite order: restores time, closes the panel, re-enables touch
    /// and shows the pause button.
    /// </summary>
    public void unpauseButton()
    {

        Time.timeScale = 1f;

        Transform pauseButtons = GameObject.FindGameObjectWithTag("UI").transform.GetChild(1).GetChild(2);

        pauseButtons.gameObject.SetActive(false);
        gameObject.GetComponent<TouchController>().enabled = true;
        pauseButton.SetActive(true);

    }

    /// <summary>
    /// Opened after the player loses: freezes time and shows the continue panel (gameplay child 3),
    /// tinted with the current color.
    /// </summary>
    public void pauseGameBeforeContinue()
    {
        pauseButton.SetActive(false);
        Time.timeScale = 0f;

        Transform pauseGameBeforeContinue = GameObject.FindGameObjectWithTag("UI").transform.GetChild(1).GetChild(3);

        pauseGameBeforeContinue.gameObject.SetActive(true);


        pauseGameBeforeContinue.GetChild(1).gameObject.GetComponent<Image>().color = gameController.RandomColorForLerp;
        gameObject.GetComponent<TouchController>().enabled = false;

        // The countdown runs as a coroutine on this component, so StopAllCoroutines in
        // ContinueGameAfteDieButton can stop it.
        StartCoroutine(gameHelpers.ContinueWaiting());

    }

    

    /// <summary>
    /// Closes the continue panel and resumes play without charging coins.
    /// </summary>
    public void unpauseGameBeforeContinue()
    {
        pauseButton.SetActive(true);

        Time.timeScale = 1f;

        Transform pauseGameBeforeContinue = GameObject.FindGameObjectWithTag("UI").transform.GetChild(1).GetChild(3);

        pauseGameBeforeContinue.gameObject.SetActive(false);
        gameObject.GetComponent<TouchController>().enabled = true;
        pauseButton.SetActive(true);


    }

    /// <summary>
    /// Pays 20 coins to keep playing after a loss; without enough coins it opens the shop popup.
    /// </summary>
    public void ContinueGameAfteDieButton()
    {


        // Set before the coin check, so it also holds on the no-coins path; CloseShopPopUpScreen
        // reads it to restart the countdown.
        gameController.isContinued = true;
        // Stops the countdown started by pauseGameBeforeContinue, so it cannot end the game while
        // this choice is handled.
        StopAllCoroutines();
            
            // Exactly 20 coins is enough. Example: 35 coins leaves 15, and 19 coins goes to the
            // shop popup.
            if(gameController.coins >= 20)
            {
                gameController.CoinsHelpText.text = "-20";
                // Turning the helper text off and on again re-triggers whatever runs when it
                // becomes active, even if it was already showing.
                gameController.CoinsHelpText.gameObject.SetActive(false);
                gameController.CoinsHelpText.gameObject.SetActive(true);

                gameController.coins =  gameController.coins - 20;
                SPlayerPrefs.SetInt("coins", gameController.coins);
                // Reads back the value just stored, so the field matches the saved value before
                // the label is refreshed.
                gameController.coins = SPlayerPrefs.GetInt("coins");
                
        

                gameController.CoinsText.text = gameController.coins.ToString();
                // Resumes the round through the helper before time and input are restored below.
                gameHelpers.ContinueGameAfterTrigg();

                Time.timeScale = 1f;

                Transform pauseGameBeforeContinue = GameObject.FindGameObjectWithTag("UI").transform.GetChild(1).GetChild(3);

                pauseGameBeforeContinue.gameObject.SetActive(false);
                
                gameObject.GetComponent<TouchController>().enabled = true;
                pauseButton.SetActive(true);

                StopAllCoroutines();

                //Kochava
                Kochava.Event continuedEvent = new Kochava.Event(Kochava.EventType.LevelComplete);
                continuedEvent.name = "ContinueButtonClickedAndContinued";
                Kochava.Tracker.SendEvent(continuedEvent);
            }
            else
            {
                // The continue panel stays open and time stays frozen; closing this popup restarts
                // the countdown because isContinued is true.
                ShowShopPopUpScreen();
                 //Kochava
                Kochava.Event noCoinsEvent = new Kochava.Event(Kochava.EventType.LevelComplete);
                noCoinsEvent.name = "ContinueButtonClickedAndnoCoins";
                Kochava.Tracker.SendEvent(noCoinsEvent);
            }
            
            
            
            
            


        

    }
    /// <summary>
    /// Declines to continue and ends the round through the helper.
    /// </summary>
    public void NotContinueGameAfteDieButton()
    {
        gameHelpers.GameOver();

    }

    /// <summary>
    /// Hides the "UI" child 0 panel and opens the shop (child 2), then refreshes the item buttons.
    /// </summary>
    public void showShop()
    {
        
        GameObject Canvas = GameObject.FindGameObjectWithTag("UI");
        Canvas.transform.GetChild(0).gameObject.SetActive(false);
        Canvas.transform.GetChild(2).gameObject.SetActive(true);

        gameController.updateShopButtons();

        // The random-melody button needs more than two opened songs. Example: with 2 songs it is
        // disabled, with 3 it is enabled.
        if (gameController.openedSongs.Count <= 2 )
        {
            GameObject.Find("mRandom").GetComponent<Button>().interactable = false;
        }
        else
        {
            GameObject.Find("mRandom").GetComponent<Button>().interactable = true;
        }

        Kochava.Event shopShowingEvent = new Kochava.Event(Kochava.EventType.View);
        shopShowingEvent.name = "ShopShowing";
        Kochava.Tracker.SendEvent(shopShowingEvent);
    }
    /// <summary>
    /// Refreshes the shop buttons before closing, so they already show the latest purchase or
    /// selection next time the shop opens.
    /// </summary>
    public void closeShop()
    {
        gameController.updateShopButtons();
        GameObject Canvas = GameObject.FindGameObjectWithTag("UI");
        Canvas.transform.GetChild(2).gameObject.SetActive(false);
        Canvas.transform.GetChild(0).gameObject.SetActive(true);

        Kochava.Event shopClosingEvent = new Kochava.Event(Kochava.EventType.View);
        shopClosingEvent.name = "ShopClosing";
        Kochava.Tracker.SendEvent(shopClosingEvent);

    }
    
    /// <summary>
    /// Selects the "mOriginal" song, closes the shop and plays the enter music with it.
    /// </summary>
    public void itemButton1()
    {
        SPlayerPrefs.SetString("song", "mOriginal");
        gameController.song = SPlayerPrefs.GetString("song");
        closeShop();
        gameController.playEnterMusic();
        
        
    }

    /// <summary>
    /// Selects random play. With two or fewer opened songs it falls back to itemButton1, which
    /// overwrites the stored song with "mOriginal".
    /// </summary>
    public void itemButtonRundom()
    {
        SPlayerPrefs.SetString("song", "mRandom");
        gameController.song = SPlayerPrefs.GetString("song");
        closeShop();
        if (gameController.openedSongs.Count <= 2 )
        {
            itemButton1();
            

        }
        else
        {
            gameController.getAndPLayRandomMelody();

        }
    }

    

    /// <summary>
    /// Handles one shop item. The clicked object must be named name, and its children are taken as
    /// buy (0), select (1) and selected label (2).
    /// </summary>
    public void itemButton(string name)
    {
         // Acts only when the selected UI object has the same name as the argument, so a call from
         // another button does nothing.
         if(EventSystem.current.currentSelectedGameObject.name == name)
         {
             Transform buyButton = EventSystem.current.currentSelectedGameObject.transform.GetChild(0);
             Transform selctButton = EventSystem.current.currentSelectedGameObject.transform.GetChild(1);
             Transform selctedTextButton = EventSystem.current.currentSelectedGameObject.transform.GetChild(2);

             Kochava.Event itemClickedEvent = new Kochava.Event(Kochava.EventType.View);
             itemClickedEvent.name = "ItemButtonClicked";
             itemClickedEvent.orderId = EventSystem.current.currentSelectedGameObject.name;
             Kochava.Tracker.SendEvent(itemClickedEvent);


             // Only the first active child is handled: buy, then select, then selected. Each click
             // moves one step, so buying does not also select the song.
             if(buyButton.gameObject.activeInHierarchy)
             {
                 // An item costs 50 coins, and exactly 50 is enough. Example: 70 coins leaves 20;
                 // below 50 the shop popup opens.
                 if (gameController.coins >= 50 )
                 {
                    gameController.CoinsHelpText.text = "-50";
                    gameController.CoinsHelpText.gameObject.SetActive(false);
                    gameController.CoinsHelpText.gameObject.SetActive(true);

                    gameController.coins =  gameController.coins - 50;
                    SPlayerPrefs.SetInt("coins", gameController.coins);
                    gameController.coins = SPlayerPrefs.GetInt("coins");
                    


                    gameController.CoinsText.text = gameController.coins.ToString();

                    
                    
                    // Records the purchase, then shows the select button in place of the buy
                    // button.
                    gameController.saveOpenedSong(name);
                    
                    buyButton.gameObject.SetActive(false);
                    selctButton.gameObject.SetActive(true);

                    // Same rule as in showShop: a new purchase can lift the opened-song count
                    // above two and enable random play.
                    if (gameController.openedSongs.Count <= 2 )
                    {
                        GameObject.Find("mRandom").GetComponent<Button>().interactable = false;

                    }
                    else
                    {
                        GameObject.Find("mRandom").GetComponent<Button>().interactable = true;


                    }
                    gameController.updateShopMelodiesText();
                }
                else
                {
                    ShowShopPopUpScreen();
                }
                
            }
            else if(selctButton.gameObject.activeInHierarchy)
            {
                
                //select
                SPlayerPrefs.SetString("song", name);
                // The song is stored first and read back, so gameController.song matches the saved
                // value.
                gameController.song = SPlayerPrefs.GetString("song");

                // SELECT AFTER BUY
                gameController.saveOpenedSong(name);



                // Swaps this item's select button for its selected label, then leaves the shop and
                // plays the new song.
                selctButton.gameObject.SetActive(false);
                selctedTextButton.gameObject.SetActive(true);
                closeShop();
                gameController.playEnterMusic();

                

            }else if(selctedTextButton.gameObject.activeInHierarchy)
            {
                
                // The item is already selected, so the click only closes the shop and plays the
                // enter music.
                closeShop();
                gameController.playEnterMusic();
                
            }



         }

    }


    /// <summary>
    /// Restarts through the controller, then checks again whether to offer the free melody.
    /// </summary>
    public void retryButton()
    {
        gameController.RestartGame();

        ShowFreeMelodyPopUp();

        //play game mode event
        Kochava.Event retryEvent = new Kochava.Event(Kochava.EventType.LevelComplete);
        retryEvent.name = "RetryButtonClicked";
        Kochava.Tracker.SendEvent(retryEvent);
    }

    /// <summary>
    /// Steps the mode down by one; at mode 0 nothing happens. Each branch runs the same sequence
    /// with a different target value.
    /// </summary>
    public void changeGameModeLeftButton()
    {
        if (gameController.currentGameMode != 0)
        {
            
            // Sequence: set the new mode, restart the LerpColor coroutine with a fresh color,
            // refresh table, best score and preferences, destroy the current game parts and
            // particles, then spawn the new mode. Stopping by name works because the coroutine is
            // also started by name.
            if (gameController.currentGameMode == 1)
            {
                gameController.currentGameMode = 0;
                gameController.StopCoroutine("LerpColor");
                gameController.GenerateRandomColor();
                gameController.StartCoroutine("LerpColor");
                pg_and_gc_controller.setCurrentTable();
                gameHelpers.getBestScore();
                gameController.assignPrefs();
                // Destroy takes effect at the end of the frame, so the old children still exist
                // while SpawnGameMode runs.
                foreach(Transform child in gameController.GameParts.transform) {
                    Destroy(child.gameObject);
                }
                Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
                gameController.SpawnGameMode();

            } 
            else if(gameController.currentGameMode == 2)
            {
                gameController.currentGameMode = 1;
                gameController.StopCoroutine("LerpColor");
                gameController.GenerateRandomColor();
                gameController.StartCoroutine("LerpColor");
                pg_and_gc_controller.setCurrentTable();
                gameHelpers.getBestScore();
                gameController.assignPrefs();
                foreach(Transform child in gameController.GameParts.transform) {
                    Destroy(child.gameObject);
                }
                Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
                gameController.SpawnGameMode();

            }else if(gameController.currentGameMode == 3)
            {
                gameController.currentGameMode = 2;
                gameController.StopCoroutine("LerpColor");
                gameController.GenerateRandomColor();
                gameController.StartCoroutine("LerpColor");
                pg_and_gc_controller.setCurrentTable();
                gameHelpers.getBestScore();
                gameController.assignPrefs();
                foreach(Transform child in gameController.GameParts.transform) {
                    Destroy(child.gameObject);
                }
                // Only leaving mode 3 also removes the object tagged "GameParts1".
                Destroy(GameObject.FindGameObjectWithTag("GameParts1"));
                Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
                gameController.SpawnGameMode();
            }
            else if(gameController.currentGameMode == 4)
            {
                gameController.currentGameMode = 3;
                gameController.StopCoroutine("LerpColor");
                gameController.GenerateRandomColor();
                gameController.StartCoroutine("LerpColor");
                pg_and_gc_controller.setCurrentTable();
                gameHelpers.getBestScore();
                gameController.assignPrefs();
                foreach(Transform child in gameController.GameParts.transform) {
                    Destroy(child.gameObject);
                }
                Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
                gameController.SpawnGameMode();
            }
            else if(gameController.currentGameMode == 5)
            {
                gameController.currentGameMode = 4;
                gameController.StopCoroutine("LerpColor");
                gameController.GenerateRandomColor();
                gameController.StartCoroutine("LerpColor");
                pg_and_gc_controller.setCurrentTable();
                gameHelpers.getBestScore();
                gameController.assignPrefs();
                foreach(Transform child in gameController.GameParts.transform) {
                    Destroy(child.gameObject);
                }
                Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
                gameController.SpawnGameMode();
            }
            else if(gameController.currentGameMode == 6)
            {
                gameController.currentGameMode = 5;
                gameController.StopCoroutine("LerpColor");
                gameController.GenerateRandomColor();
                gameController.StartCoroutine("LerpColor");
                pg_and_gc_controller.setCurrentTable();
                gameHelpers.getBestScore();
                gameController.assignPrefs();
                foreach(Transform child in gameController.GameParts.transform) {
                    Destroy(child.gameObject);
                }
                Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
                gameController.SpawnGameMode();
            }

        }
    }

    /// <summary>
    /// Steps the mode up by one, using the same sequence as the left arrow; at mode 6 or above
    /// nothing happens.
    /// </summary>
    public void changeGameModeRightButton()
    {

        if (gameController.currentGameMode == 0)
        {
            
            gameController.currentGameMode = 1;
            gameController.StopCoroutine("LerpColor");
            gameController.GenerateRandomColor();
            gameController.StartCoroutine("LerpColor");
            pg_and_gc_controller.setCurrentTable();
            gameHelpers.getBestScore();
            gameController.assignPrefs();
            foreach(Transform child in gameController.GameParts.transform) {
                Destroy(child.gameObject);
            }
            Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
            gameController.SpawnGameMode();

        }
        else if (gameController.currentGameMode == 1)
        {
            
            gameController.currentGameMode = 2;
            gameController.StopCoroutine("LerpColor");
            gameController.GenerateRandomColor();
            gameController.StartCoroutine("LerpColor");
            pg_and_gc_controller.setCurrentTable();
            gameHelpers.getBestScore();
            gameController.assignPrefs();
            foreach(Transform child in gameController.GameParts.transform) {
                Destroy(child.gameObject);
            }
            Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
            gameController.SpawnGameMode();

        }else if (gameController.currentGameMode == 2)
        {
            
            gameController.currentGameMode = 3;
            gameController.StopCoroutine("LerpColor");
            gameController.GenerateRandomColor();
            gameController.StartCoroutine("LerpColor");
            pg_and_gc_controller.setCurrentTable();
            gameHelpers.getBestScore();
            gameController.assignPrefs();
            foreach(Transform child in gameController.GameParts.transform) {
                Destroy(child.gameObject);
            }
            Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
            gameController.SpawnGameMode();

        }else if (gameController.currentGameMode == 3)
        {
            
            gameController.currentGameMode = 4;
            gameController.StopCoroutine("LerpColor");
            gameController.GenerateRandomColor();
            gameController.StartCoroutine("LerpColor");
            pg_and_gc_controller.setCurrentTable();
            gameHelpers.getBestScore();
            gameController.assignPrefs();
            foreach(Transform child in gameController.GameParts.transform) {
                Destroy(child.gameObject);
            }
            Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
            gameController.SpawnGameMode();

        }
        else if (gameController.currentGameMode == 4)
        {
            
            gameController.currentGameMode = 5;
            gameController.StopCoroutine("LerpColor");
            gameController.GenerateRandomColor();
            gameController.StartCoroutine("LerpColor");
            pg_and_gc_controller.setCurrentTable();
            gameHelpers.getBestScore();
            gameController.assignPrefs();
            foreach(Transform child in gameController.GameParts.transform) {
                Destroy(child.gameObject);
            }
            Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
            gameController.SpawnGameMode();

        }else if (gameController.currentGameMode == 5)
        {
            
            gameController.currentGameMode = 6;
            gameController.StopCoroutine("LerpColor");
            gameController.GenerateRandomColor();
            gameController.StartCoroutine("LerpColor");
            pg_and_gc_controller.setCurrentTable();
            gameHelpers.getBestScore();
            gameController.assignPrefs();
            foreach(Transform child in gameController.GameParts.transform) {
                Destroy(child.gameObject);
            }
            Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
            gameController.SpawnGameMode();


        }
        
    }

    /// <summary>
    /// Tints the shop popup with the current color and shows its parent, which holds the whole
    /// popup.
    /// </summary>
    public void ShowShopPopUpScreen()
    {
        gameController.shopScreenPopUp.GetComponent<Image>().color = gameController.RandomColorForLerp;   
        gameController.shopScreenPopUp.transform.parent.gameObject.SetActive(true);

        Kochava.Event shopPopUpShowingEvent = new Kochava.Event(Kochava.EventType.View);
        shopPopUpShowingEvent.name = "ShopPopUpShowing";
        Kochava.Tracker.SendEvent(shopPopUpShowingEvent);
    }

    /// <summary>
    /// Hides the shop popup. If a continue is in progress, it restarts the countdown that
    /// ContinueGameAfteDieButton stopped.
    /// </summary>
    public void CloseShopPopUpScreen()
    {
        gameController.shopScreenPopUp.transform.parent.gameObject.SetActive(false);


        if(gameController.isContinued)
        {
            StartCoroutine(gameHelpers.ContinueWaiting());
        }

        Kochava.Event shopPopUpClosingEvent = new Kochava.Event(Kochava.EventType.View);
        shopPopUpClosingEvent.name = "ShopPopUpClosing";
        Kochava.Tracker.SendEvent(shopPopUpClosingEvent);
    }


    /// <summary>
    /// Shows the message popup. The text is upper-cased for display, and GetButtonClicked compares
    /// against that upper-case form.
    /// </summary>
    public void ShowMessagePopUpScreen(String descriptionText)
    {
        gameController.messagePopUpScreen.GetComponent<Image>().color = gameController.RandomColorForLerp;
        gameController.messagePopUpScreen.transform.parent.gameObject.SetActive(true);
        // Example: "20 Crystals" is shown as "20 CRYSTALS". The analytics event below gets the
        // original text.
        gameController.bonusDescriptionText.GetComponent<TextMeshProUGUI>().text = descriptionText.ToUpper();


        Kochava.Event messagePopUpShowingEvent = new Kochava.Event(Kochava.EventType.View);
        messagePopUpShowingEvent.name = "messagePopUpShowing";
        messagePopUpShowingEvent.itemAddedFrom = descriptionText;
        Kochava.Tracker.SendEvent(messagePopUpShowingEvent);


    }

    /// <summary>
    /// Hides the message popup; Start calls this before choosing which message, if any, to show.
    /// </summary>
    public void CloseMessagePopUpScreen()
    {
        gameController.messagePopUpScreen.transform.parent.gameObject.SetActive(false);

        Kochava.Event messagePopUpClosingEvent = new Kochava.Event(Kochava.EventType.View);
        messagePopUpClosingEvent.name = "messagePopUpClosing";
        Kochava.Tracker.SendEvent(messagePopUpClosingEvent);

    }

    /// <summary>
    /// Handles the popup's claim button by reading the displayed text, so that text decides the
    /// reward.
    /// </summary>
    public void GetButtonClicked()
    {
        if(gameController.bonusDescriptionText.GetComponent<TextMeshProUGUI>().text == "FREE MELODY")
        {


            // Runs only while the flag is the string "0". Otherwise the click does nothing and the
            // popup stays open.
            if(SPlayerPrefs.GetString("isOpenedFreeMelody") == "0")
            {
                
                //open mel1
                String mel1 = "m1";

                // Unlocks "m1", selects and plays it, and sets the flag to 1 so it cannot be
                // claimed again.
                gameController.saveOpenedSong(mel1);
                SPlayerPrefs.SetString("song", mel1);
                gameController.song = SPlayerPrefs.GetString("song");
                gameController.playEnterMusic();


                SPlayerPrefs.SetInt("isOpenedFreeMelody", 1);

                CloseMessagePopUpScreen();

                // Opens the shop right after the claim, so the new melody is on screen.
                showShop();

                Kochava.Event freeMelodyEvent = new Kochava.Event(Kochava.EventType.PushOpened);
                freeMelodyEvent.name = "GetButtonClickedWhenFREE_MELODY";
                Kochava.Tracker.SendEvent(freeMelodyEvent);


            }
        }
        else if(gameController.bonusDescriptionText.GetComponent<TextMeshProUGUI>().text == "20 CRYSTALS")
        {
            // Adds 20 crystals and closes the popup, then increments the claim counter seeded in
            // Awake and reports the new total.
            gameController.AddCrystals(20);

            CloseMessagePopUpScreen();

            int getButtonClicked = SPlayerPrefs.GetInt("getButtonClicked") + 1;
            SPlayerPrefs.SetInt("getButtonClicked", getButtonClicked);

            //Kochava
            Kochava.Event crystalsClaimCountEvent = new Kochava.Event(Kochava.EventType.AddToCart);
            crystalsClaimCountEvent.name = "GetButtonClickedWhen20_CRYSTALS_HowManyTimes";
            crystalsClaimCountEvent.ratingValue = getButtonClicked;
            Kochava.Tracker.SendEvent(crystalsClaimCountEvent);

            Kochava.Event crystalsClaimEvent = new Kochava.Event(Kochava.EventType.AddToCart);
            crystalsClaimEvent.name = "GetButtonClickedWhen20_CRYSTALS";
            Kochava.Tracker.SendEvent(crystalsClaimEvent);
        }
    }

    /// <summary>
    /// Offers the free melody only while the flag is "0". Players who already have more than two
    /// songs or more than 50 coins get the flag set to 1 instead, so the check stops there.
    /// </summary>
    public void ShowFreeMelodyPopUp()
    {
        if(SPlayerPrefs.GetString("isOpenedFreeMelody") == "0")
            {



                // Example: 2 songs and 50 coins shows the offer; 2 songs and 60 coins sets the
                // flag and never shows it.
                if (gameController.openedSongs.Count <= 2 && gameController.coins <= 50 )
                {
                    ShowMessagePopUpScreen("FREE MELODY");

                }
                else
                {
                    SPlayerPrefs.SetInt("isOpenedFreeMelody", 1);

                }   

                


            }   
    }

    /// <summary>
    /// Toggles sound. This uses PlayerPrefs with the strings "true" and "false", not SPlayerPrefs.
    /// </summary>
    public void SoundOnOff()
    {
        if(gameController.isSoundOn)
        {   
            PlayerPrefs.SetString("isSoundOn", "false");
            gameController.isSoundOn = false;
            // Only the first AudioSource on the object named "SoundManager" is switched; any other
            // sources on it are left as they are.
            GameObject.Find("SoundManager").GetComponents<AudioSource>()[0].enabled = false;
            GameObject.Find("Sound_button").GetComponent<Image>().sprite =  gameController.SoundOff;
            print("SOUNDOFF");
        }
        else
        {
            PlayerPrefs.SetString("isSoundOn", "true");
            gameController.isSoundOn = true;
            GameObject.Find("SoundManager").GetComponents<AudioSource>()[0].enabled = true;
            GameObject.Find("Sound_button").GetComponent<Image>().sprite =  gameController.SoundOn;
            // When sound comes back on, the enter music starts again immediately.
            gameController.playEnterMusic();
            print("SOUNDON");


         }

         

    }

    /// <summary>
    /// Opens an external web page and records the click.
    /// </summary>
    public void LikeUsButton()
    {
        Application.OpenURL("https://www.facebook.com/melnevan");
        

        Kochava.Event facebookEvent = new Kochava.Event(Kochava.EventType.View);
        facebookEvent.name = "FacebookClicked";
        Kochava.Tracker.SendEvent(facebookEvent);
        
        
    }

    /// <summary>
    /// Opens the app's store page for rating and records the click.
    /// </summary>
    public void RateUsButton()
    {
        print("RateUsButton");
        Application.OpenURL("market://details?id=com.melnevan.balance");

        Kochava.Event rateUsEvent = new Kochava.Event(Kochava.EventType.View);
        rateUsEvent.name = "RateUsClicked";
        Kochava.Tracker.SendEvent(rateUsEvent);
    }

    /// <summary>
    /// Shares the current best score with text that names the current mode.
    /// </summary>
    public void ShareButton()
    {
        Kochava.Event shareEvent = new Kochava.Event(Kochava.EventType.View);
        shareEvent.name = "ShareButtonClicked";
        Kochava.Tracker.SendEvent(shareEvent);



        // Modes 0 to 5 get their own wording; any other mode, including 6, keeps this generic
        // text.
        string txt = " My best is ";
        if (gameController.currentGameMode == 0)
        {
           txt= " My best in Original mode is ";
            
        } 
        else if(gameController.currentGameMode == 1)
        {
            txt= " My best in Modern mode is ";
        }
        else if(gameController.currentGameMode == 2)
        {
            txt= " My best in Merry Christmas mode is ";

        }else if(gameController.currentGameMode == 3)
        {
            txt= " My best in Double mode is ";

        }
        else if(gameController.currentGameMode == 4)
        {
            txt= " My best in Match 2 mode is ";

        }
        else if(gameController.currentGameMode == 5)
        {
            txt= " My best in Expert mode is ";

        }
    
        // The image path assumes BestForToday.png already exists in persistentDataPath.
        NativeShare.Share("Balance Game."+ txt + gameController.BestScore +", can you do better? https://play.google.com/store/apps/details?id=com.melnevan.balance",
            Application.persistentDataPath + "/BestForToday.png",
            "https://play.google.com/store/apps/details?id=com.melnevan.balance",
            "My Best in Balance");


        
        
    }

    

    
}
