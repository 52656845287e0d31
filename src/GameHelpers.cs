using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// On the GameController object: best scores, the shop button pulse, the fall of the stack, the
/// continue countdown and the end of a game.
/// </summary>
public class GameHelpers : MonoBehaviour
{
    public GameObject shopButton;
    public float continueWaitingTime = 5f;

    private GameController gameController;
    private Buttons buttons;
    private PG_And_GC_controller pg_and_gc_controller;
    private bool isFallen;

    void Awake()
    {
        gameController = GetComponent<GameController>();
        buttons = GetComponent<Buttons>();
        pg_and_gc_controller = GetComponent<PG_And_GC_controller>();
    }

    /// <summary>
    /// A stacked block that has dropped to the height of planeTrigger means the stack fell. The
    /// continue offer opens once per fall: again only after no block lies down there.
    /// </summary>
    void Update()
    {
        bool fallen = FallenBlocks().Count > 0;
        if (fallen && !isFallen && gameController.isGameOn)
        {
            gameController.MakeAllKinematic();
            buttons.pauseGameBeforeContinue();
        }
        isFallen = fallen;
    }

    private List<GameObject> FallenBlocks()
    {
        List<GameObject> fallen = new List<GameObject>();
        foreach (Transform block in gameController.AllBlocks.transform)
        {
            if (block.gameObject != gameController.newBlock && block.position.y <= gameController.planeTrigger.transform.position.y)
            {
                fallen.Add(block.gameObject);
            }
        }
        return fallen;
    }

    public void getBestScore()
    {
        gameController.BestScore = SPlayerPrefs.GetInt("BestScore" + gameController.currentGameMode);
        gameController.BestScoreText.text = gameController.BestScore.ToString();
    }

    public void setBestScore(int score)
    {
        SPlayerPrefs.SetInt("BestScore" + gameController.currentGameMode, score);
        gameController.BestScore = score;
        gameController.BestScoreText.text = score.ToString();
    }

    public void animShopButton()
    {
        shopButton.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        shopButton.transform.DOScale(Vector3.one, 0.5f).SetUpdate(true);
    }

    /// <summary>
    /// The continue countdown runs in real time, since the time scale is 0 while it runs.
    /// </summary>
    public IEnumerator ContinueWaiting()
    {
        yield return new WaitForSecondsRealtime(continueWaitingTime);
        GameOver();
    }

    /// <summary>
    /// Removes the fallen blocks so that play goes on; Buttons closes the offer.
    /// </summary>
    public void ContinueGameAfterTrigg()
    {
        foreach (GameObject block in FallenBlocks())
        {
            Destroy(block);
        }
        gameController.MakeAllUnKinematic();
        gameController.isContinued = false;
    }

    public void GameOver()
    {
        gameController.isGameOn = false;
        gameController.isContinued = false;
        buttons.StopAllCoroutines();

        GameObject UI = GameObject.FindGameObjectWithTag("UI");
        UI.transform.GetChild(1).GetChild(3).gameObject.SetActive(false);
        GetComponent<TouchController>().enabled = false;
        Time.timeScale = 1f;
        UI.transform.GetChild(3).gameObject.SetActive(true);

        pg_and_gc_controller.ReportScore(gameController.Score);
    }
}
