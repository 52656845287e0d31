using Tapdaq;
using UnityEngine;

/// <summary>
/// On the GameController object: the interstitial shown after a game.
/// </summary>
public class AdAndTapdaq : MonoBehaviour
{
    private GameController gameController;

    void Awake()
    {
        gameController = GetComponent<GameController>();
    }

    public void CheckAdInterstitialToShow()
    {
        gameController.isADShow = 1;
        AdManager.ShowInterstitial("default");
        gameController.hasShowedInterstitial = true;
        gameController.isADShow = 0;
    }
}
