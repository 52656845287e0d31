// The engine's part of the start: builds in code the scene that the game's scripts expect (art is
// blank placeholders), feeds one typed command at a time as a player or physics would, and prints
// the screen as text. The tests drive the same scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Run and Screen find the objects the constructor made by name, tag or child index, so the names,
/// tags and child order used here must stay as built.
/// </summary>
public class GameScene
{
    // Time that passes after each command, so that presses are as far apart as a player's.
    public const float SettleSeconds = 0.2f;

    public readonly GameController gameController;
    public readonly Buttons buttons;
    /// <summary>
    /// The UI root. Screen reaches its panels by child index (0 menu, 1 gameplay, 2 shop, 3 game
    /// over), and so does GameHelpers.GameOver.
    /// </summary>
    private readonly GameObject ui;

    public GameScene()
    {
        Engine.NewScene();
        // Tagged MainCamera so that Camera.main finds it. Screen reads Camera.main for the
        // background colour and the camera height.
        GameObject camera = Make("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 3.4f, -3.1f);
        // Run's click sets EventSystem.current's selected object, which needs an EventSystem in
        // the scene.
        Make("EventSystem", null).AddComponent<EventSystem>();

        GameObject soundManager = Make("SoundManager", null);
        // SoundManagerScript takes the first AudioSource for music and the second for effects, so
        // both sources are added before it.
        soundManager.AddComponent<AudioSource>();
        soundManager.AddComponent<AudioSource>();
        soundManager.AddComponent<SoundManagerScript>();
        Sounds sounds = Make("Sounds", null).AddComponent<Sounds>();
        // Named m1 to m91 like the shop buttons made below. Melodies[N-1] belongs to button mN, so
        // m91 is at index 90.
        sounds.Melodies = Enumerable.Range(1, 91).Select(i => new AudioClip { name = "m" + i }).ToArray();
        sounds.Original = Enumerable.Range(1, 6).Select(i => new AudioClip { name = "note " + i }).ToArray();
        sounds.Original_other = new[] { new AudioClip { name = "enter music" }, new AudioClip { name = "start music" } };

        // Prefabs are kept under an inactive object, so that no Find meets them.
        Transform prefabs = Make("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        GameModeParts parts = Make("GameModeParts", null).AddComponent<GameModeParts>();
        parts.boards = Enumerable.Range(0, 7).Select(i => Board("Board" + i, prefabs)).ToArray();
        parts.cylinders = Enumerable.Range(0, 7).Select(i => Solid("Cylinder" + i, prefabs, "Untagged")).ToArray();
        parts.boardBlocks = Enumerable.Range(0, 6).Select(i => Solid("BoardBlock" + i, prefabs, "BoardBlock")).ToArray();
        parts.blocks = Enumerable.Range(0, 4).Select(i => Block("Block" + i, prefabs, false)).ToArray();
        parts.particleSystems = Enumerable.Range(0, 5).Select(i => Make("Particles" + i, prefabs, "ParticleSystem")).ToArray();
        parts.MerryChristmasBlocks = new[] { "Gift", "Tree", "Snowman" }.Select(n => Block(n, prefabs, false)).ToArray();
        // Passing true adds a disabled BlockScript. Only the Match3, MatchRings and Thinker
        // prefabs remove same-named touching blocks; the plain and Christmas blocks have no
        // BlockScript.
        parts.Match3Blocks = new[] { "Cube", "Ball" }.Select(n => Block(n, prefabs, true)).ToArray();
        parts.MatchRingsBlocks = new[] { "RedRing", "BlueRing" }.Select(n => Block(n, prefabs, true)).ToArray();
        string[] thinker = { "Red", "Blue", "Green", "Yellow", "Purple" };
        parts.ThinkerBlocks = thinker.Select(n => Block(n, prefabs, true)).ToArray();
        // Both arrays come from the same five names in the same order. ThinkerBlocks[i] and its
        // goal marker therefore share index and name, for example Green at index 2.
        parts.ThinkerBlocks_GoalBlocks = thinker.Select(n => GoalBlock(n, prefabs)).ToArray();

        GameObject gameParts = Make("GameParts", null);
        GameObject allBlocks = Make("AllBlocks", null);
        GameObject planeTrigger = Make("planeTrigger", null);
        // GameHelpers.FallenBlocks treats a stacked block at y -1 or lower as fallen. The fall
        // command moves one to y -1.5.
        planeTrigger.transform.position = new Vector3(0, -1, 0);
        GameObject stageBlock = Make("StageBlock", null);
        // Its children are read by index: Goals is child 0 and StageText is child 1.
        stageBlock.transform.position = new Vector3(0, 1.8f, 1);
        Make("Goals", stageBlock.transform);
        Make("StageText", stageBlock.transform).AddComponent<TextMeshPro>();
        // Phrase is child 0 and PhraseManName is child 1, the order Screen reads them in.
        GameObject phraseBlock = Make("PhraseBlock", null);
        Make("Phrase", phraseBlock.transform).AddComponent<TextMeshPro>();
        Make("PhraseManName", phraseBlock.transform).AddComponent<TextMeshPro>();

        // The canvas, its children in the order the scripts index them.
        ui = Make("UI", null, "UI");
        GameObject menu = Make("menu", ui.transform);
        Text modeName = Make("ModeName", menu.transform).AddComponent<Text>();
        GameObject left = Make("LeftArrow", menu.transform);
        GameObject right = Make("RightArrow", menu.transform);
        GameObject soundButton = Make("Sound_button", menu.transform);
        soundButton.AddComponent<Image>();
        GameObject shopButton = Make("ShopButton", menu.transform);

        // Starts inactive. Its children pause (2) and continue (3) are the overlays that Screen
        // lists and GameOver hides, both reached by index, so adding a child before them shifts
        // both.
        GameObject gameplay = Make("gameplay", ui.transform, "Untagged", false);
        Text score = Make("Score", gameplay.transform).AddComponent<Text>();
        score.gameObject.AddComponent<RectTransform>();
        Text best = Make("Best", gameplay.transform).AddComponent<Text>();
        Make("pause", gameplay.transform, "Untagged", false);
        GameObject continueOverlay = Make("continue", gameplay.transform, "Untagged", false);
        Make("ContinueText", continueOverlay.transform).AddComponent<Text>().text = "CONTINUE FOR 20 CRYSTALS?";
        Make("ContinuePanel", continueOverlay.transform).AddComponent<Image>();
        GameObject pauseButton = Make("PauseButton", gameplay.transform);

        GameObject shop = Make("shop", ui.transform, "Untagged", false);
        foreach (string item in new[] { "mOriginal", "mRandom" }.Concat(Enumerable.Range(1, 91).Select(i => "m" + i)))
        {
            // Tagged ItemButton so Screen finds them by tag. There are 93 buttons (mOriginal,
            // mRandom, m1 to m91), each with children Buy (0), Select (1) and Selected (2) in the
            // order Screen reads them.
            GameObject button = Make(item, shop.transform, "ItemButton");
            button.AddComponent<Button>();
            Make("Buy", button.transform);
            Make("Select", button.transform, "Untagged", false);
            Make("Selected", button.transform, "Untagged", false);
        }
        // Found through its open_closeText tag, not by name.
        Make("Counter", shop.transform, "open_closeText").AddComponent<Text>();

        GameObject gameOver = Make("game over", ui.transform, "Untagged", false);
        Text todayBest = Make("BestForToday", gameOver.transform).AddComponent<Text>();
        GameObject share = Make("share", ui.transform, "Untagged", false);
        // Nested in an inactive parent, so the pop-up stays hidden while its own activeSelf is
        // true. Any check on it must use activeInHierarchy.
        GameObject shopPopUp = Make("ShopPopUp", Make("shop pop-up", ui.transform, "Untagged", false).transform);
        shopPopUp.AddComponent<Image>();
        Text coinsHelp = Make("+crystals", ui.transform, "Untagged", false).AddComponent<Text>();
        GameObject messagePopUp = Make("MessagePopUp", Make("message pop-up", ui.transform, "Untagged", false).transform);
        messagePopUp.AddComponent<Image>();
        GameObject description = Make("Description", messagePopUp.transform);
        description.AddComponent<TextMeshProUGUI>();
        Text coins = Make("crystals", ui.transform).AddComponent<Text>();

        // BlockScript and movator look the controller up by this tag.
        GameObject controller = Make("GameController", null, "GameController");
        gameController = controller.AddComponent<GameController>();
        buttons = controller.AddComponent<Buttons>();
        // TouchController starts disabled, and GameHelpers.GameOver disables it again at the end
        // of a game.
        controller.AddComponent<TouchController>().enabled = false;
        // animShopButton scales this button from 0.8 back to 1.
        controller.AddComponent<GameHelpers>().shopButton = shopButton;
        controller.AddComponent<PG_And_GC_controller>();
        controller.AddComponent<AdAndTapdaq>();

        gameController.GameParts = gameParts;
        gameController.AllBlocks = allBlocks;
        gameController.planeTrigger = planeTrigger;
        gameController.StageBlock = stageBlock;
        gameController.PhraseBlock = phraseBlock;
        gameController.ScoreText = score;
        gameController.BestScoreText = best;
        gameController.shopScreenPopUp = shopPopUp;
        gameController.messagePopUpScreen = messagePopUp;
        gameController.bonusDescriptionText = description;
        gameController.ShareScreenCaption = share;
        gameController.BestScoreForTodayText = todayBest;
        gameController.bestManBoardMaterial = new Material { name = "board" };
        gameController.coinMaterial = new Material { name = "coin" };
        // Screen prints the name of the sound button's sprite, so it shows "on" or "off" when one
        // of these sprites is set.
        gameController.SoundOn = new Sprite { name = "on" };
        gameController.SoundOff = new Sprite { name = "off" };
        gameController.Sound_button = soundButton;
        gameController.CoinsText = coins;
        gameController.CoinsHelpText = coinsHelp;
        gameController.CoinsHelpObject = coinsHelp.gameObject;
        buttons.leftChangeModeButton = left;
        buttons.GameModeNameText = modeName.gameObject;
        buttons.rightChangeModeButton = right;
        buttons.pauseButton = pauseButton;

        Engine.Frame();
    }

    // The stacked blocks, numbered from 1 as the commands and the screen count them.
    public List<GameObject> Stacked
    {
        get
        {
            // Rebuilt on each read from AllBlocks' children in sibling order, leaving out the
            // swinging newBlock and destroyed blocks. Numbers therefore shift when a block goes:
            // with A, B, C and B destroyed, C becomes 2. Run's touch command and Screen's blocks
            // line use this same numbering.
            return gameController.AllBlocks.transform.Cast<Transform>().Select(t => t.gameObject)
                .Where(b => b != gameController.newBlock && b != null).ToList();
        }
    }

    public void Wait(float seconds)
    {
        // Runs seconds divided by Engine.Step frames, rounded. With a step of 0.05, 0.2 s gives 4
        // frames, and anything under half a step gives none.
        for (int i = 0; i < (int)Math.Round(seconds / Engine.Step); i++)
        {
            Engine.Frame();
        }
    }

    public void Run(string line)
    {
        // Blank or space-only lines do nothing and let no time pass, and unknown commands also let
        // no time pass. The wait command lets only its own time pass, and every other command is
        // followed by SettleSeconds.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "click":
                // Looks up a public method of Buttons by the second word. A missing word searches
                // for an empty name and finds nothing. An overloaded name makes GetMethod throw,
                // and Program prints that as an error.
                MethodInfo method = typeof(Buttons).GetMethod(words.Length > 1 ? words[1] : "");
                if (method == null)
                {
                    Console.WriteLine("no such button");
                    return;
                }
                string argument = words.Length > 2 ? words[2] : null;
                // The third word names an active object that becomes the selected one for the
                // call; for example, a third word of m5 selects shop button m5. The finally block
                // clears it even when the method throws.
                EventSystem.current.currentSelectedGameObject = argument == null ? null : GameObject.Find(argument);
                try
                {
                    // A one-parameter method receives the third word, or null without it; any
                    // other method is called with no arguments. Invoke wraps exceptions, and
                    // Program prints the inner one.
                    method.Invoke(buttons, method.GetParameters().Length == 1 ? new object[] { argument } : null);
                }
                finally
                {
                    EventSystem.current.currentSelectedGameObject = null;
                }
                break;
            case "tap":
                Input.Press(true, KeyCode.None);
                break;
            case "space":
                Input.Press(false, KeyCode.Space);
                break;
            case "wait":
                // Parsed with the invariant culture, so 0.5 reads with a dot on any system locale.
                // A missing number throws.
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "fall":
                List<GameObject> stacked = Stacked;
                if (stacked.Count > 0)
                {
                    // With planeTrigger at y -1, this puts the last stacked block at y -1.5, which
                    // GameHelpers.Update then sees as a fall. An empty stack is left alone, but
                    // time still passes.
                    stacked[stacked.Count - 1].transform.position = gameController.planeTrigger.transform.position - new Vector3(0, 0.5f, 0);
                }
                break;
            case "touch":
                // Block numbers are 1-based as in Screen, and a number outside the stack throws.
                Engine.Collide(Stacked[int.Parse(words[1]) - 1], Stacked[int.Parse(words[2]) - 1]);
                break;
            case "tilt":
                // Sets the z angle of the board's local rotation and zeroes x and y.
                Vector3 angle = new Vector3(0, 0, float.Parse(words[1], CultureInfo.InvariantCulture));
                gameController.onlyBoard.transform.localEulerAngles = angle;
                // In mode 3, onlyBoard2 gets the same angle.
                if (gameController.currentGameMode == 3)
                {
                    gameController.onlyBoard2.transform.localEulerAngles = angle;
                }
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
        Wait(SettleSeconds);
    }

    public string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // Lists the active UI children in child order, leaving out those that carry a Text. The
        // +crystals and crystals labels are Text, so they never appear in this list.
        List<string> open = ui.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<Text>() == null)
            .Select(t => t.name).ToList();
        Transform gameplay = ui.transform.GetChild(1);
        // Child 2 is pause and child 3 is continue. Because activeInHierarchy is used, they are
        // listed only while gameplay is active as well.
        open.AddRange(new[] { gameplay.GetChild(2), gameplay.GetChild(3) }.Where(t => t.gameObject.activeInHierarchy).Select(t => t.name + " overlay"));
        screen.AppendLine("open: " + string.Join(", ", open));
        // The arrows print as < and > only while their objects are active; for example, "mode:
        // name >" appears when only the right arrow is active.
        screen.AppendLine(string.Format("mode: {0} {1}{2}  sound: {3}", buttons.GameModeNameText.GetComponent<Text>().text,
            buttons.leftChangeModeButton.activeSelf ? "<" : "", buttons.rightChangeModeButton.activeSelf ? ">" : "",
            gameController.Sound_button.GetComponent<Image>().sprite.name));
        // The +crystals text appears in parentheses only while its object is active.
        screen.AppendLine(string.Format("score: {0}  best: {1}  crystals: {2}{3}  today's best: {4}", gameController.ScoreText.text,
            gameController.BestScoreText.text, gameController.CoinsText.text,
            gameController.CoinsHelpText.gameObject.activeSelf ? " (" + gameController.CoinsHelpText.text + ")" : "",
            gameController.BestScoreForTodayText.text));
        if (gameController.messagePopUpScreen.activeInHierarchy)
        {
            screen.AppendLine("pop-up: " + gameController.bonusDescriptionText.GetComponent<TextMeshProUGUI>().text);
        }
        if (ui.transform.GetChild(2).gameObject.activeSelf)
        {
            // Lists the buttons whose Buy child is hidden, marked "selected" when their Selected
            // child is active and "select" otherwise. FindGameObjectsWithTag finds only active
            // objects, and the shop was just checked to be active.
            IEnumerable<string> items = GameObject.FindGameObjectsWithTag("ItemButton").Where(b => !b.transform.GetChild(0).gameObject.activeSelf)
                .Select(b => b.name + (b.transform.GetChild(2).gameObject.activeSelf ? " selected" : " select"));
            screen.AppendLine(string.Format("shop: {0}  random: {1}  melodies: {2}", GameObject.FindWithTag("open_closeText").GetComponent<Text>().text,
                GameObject.Find("mRandom").GetComponent<Button>().interactable ? "on" : "off", string.Join(", ", items)));
        }
        if (gameController.StageBlock.activeInHierarchy)
        {
            // Each goal under Goals shows "done" once its Check (child 1) is active, and otherwise
            // its Count text (child 0), for example "Red 3, Blue done". The null check leaves out
            // destroyed goals.
            IEnumerable<string> goals = gameController.StageBlock.transform.GetChild(0).Cast<Transform>().Where(g => g.gameObject != null)
                .Select(g => g.name + " " + (g.GetChild(1).gameObject.activeSelf ? "done" : g.GetChild(0).GetComponent<TextMeshPro>().text));
            screen.AppendLine(gameController.StageBlock.transform.GetChild(1).GetComponent<TextMeshPro>().text + "  goals: " + string.Join(", ", goals));
        }
        if (gameController.PhraseBlock.activeInHierarchy)
        {
            screen.AppendLine(string.Format("saying: {0} ({1})", gameController.PhraseBlock.transform.GetChild(0).GetComponent<TextMeshPro>().text,
                gameController.PhraseBlock.transform.GetChild(1).GetComponent<TextMeshPro>().text));
        }
        // Either cylinder field may be null; only the set ones are printed, separated by spaces.
        string cylinders = string.Join(" ", new[] { gameController.nCylinder, gameController.nCylinder2 }.Where(c => c != null)
            .Select(c => Hex(c.GetComponent<Renderer>().material.color)));
        // The invariant culture with 0.### prints at most three decimals with a dot, so 3.4 prints
        // as 3.4 and 0.0051 as 0.005. The board blocks figure counts the children of nBoard's
        // child 0, which is two for a board made by Board.
        screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "world: background {0}  sleep threshold {1:0.###}  board blocks {2}  board mass {3}  cylinder {4}  camera y {5:0.###}",
            Hex(Camera.main.backgroundColor), Physics.sleepThreshold, gameController.nBoard.transform.GetChild(0).childCount,
            gameController.nBoard.GetComponent<Rigidbody>().mass, cylinders, Camera.main.transform.position.y));
        IEnumerable<string> blocks = Stacked.Select((b, i) => (i + 1) + " " + b.name + " " + Hex(b.GetComponent<Renderer>().material.color));
        screen.Append("blocks: " + string.Join(", ", blocks));
        // Printed only while a game is on and newBlock is set. It carries no number, because
        // Stacked leaves it out.
        if (gameController.newBlock != null && gameController.isGameOn)
        {
            screen.Append(string.Format(CultureInfo.InvariantCulture, "  swinging: {0} at y {1:0.###}", gameController.newBlock.name, gameController.newBlock.transform.position.y));
        }
        return screen.ToString();
    }

    private static string Hex(Color color)
    {
        // Color32 turns each channel from the 0 to 1 range into a byte from 0 to 255, and alpha is
        // dropped, so (1, 0.2, 0) gives #ff3300.
        Color32 c = color;
        return string.Format("#{0:x2}{1:x2}{2:x2}", c.r, c.g, c.b);
    }

    /// <summary>
    /// Sets the tag, then the active state, then the parent. Under an inactive parent the object is
    /// hidden in the hierarchy while its activeSelf still reads as given, and Screen's checks rely
    /// on that difference.
    /// </summary>
    private static GameObject Make(string name, Transform parent, string tag = "Untagged", bool active = true)
    {
        GameObject made = new GameObject(name);
        made.tag = tag;
        made.SetActive(active);
        made.transform.parent = parent;
        return made;
    }

    private static GameObject Solid(string name, Transform parent, string tag)
    {
        GameObject made = Make(name, parent, tag);
        made.AddComponent<Rigidbody>();
        // Each gets its own material named after the object, and Screen prints that material's
        // colour for blocks and cylinders.
        made.AddComponent<MeshRenderer>().material = new Material { name = name };
        return made;
    }

    // Child 0 is the plank that holds the two board blocks.
    private static GameObject Board(string name, Transform parent)
    {
        GameObject board = Make(name, parent, "Board");
        board.transform.position = new Vector3(0, 0.5f, 0);
        board.AddComponent<Rigidbody>();
        GameObject plank = Make("Plank", board.transform);
        // Tagged as the previous board's blocks, placed one unit either side of the plank centre
        // and 0.1 above it.
        Solid("BoardBlockLeft", plank.transform, "PreviousBoardBlockLeft").transform.localPosition = new Vector3(-1, 0.1f, 0);
        Solid("BoardBlockRight", plank.transform, "PreviousBoardBlockRight").transform.localPosition = new Vector3(1, 0.1f, 0);
        return board;
    }

    private static GameObject Block(string name, Transform parent, bool matching)
    {
        GameObject block = Solid(name, parent, "Block");
        // The collider and, for matching blocks, the BlockScript start disabled. BlockScript
        // ignores a collision unless both blocks have it enabled.
        block.AddComponent<BoxCollider>().enabled = false;
        if (matching)
        {
            block.AddComponent<BlockScript>().enabled = false;
        }
        return block;
    }

    // Child 0 the count, child 1 the check mark.
    private static GameObject GoalBlock(string name, Transform parent)
    {
        GameObject goal = Make(name, parent);
        Make("Count", goal.transform).AddComponent<TextMeshPro>();
        // Check starts inactive, so Screen prints the count until Check is switched on.
        Make("Check", goal.transform, "Untagged", false);
        return goal;
    }
}
