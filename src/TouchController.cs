/*
 * Turns a new touch or a Space key press into a call to the GameController's StackBlock, with both
 * inputs sharing one cooldown timer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchController : MonoBehaviour
{
    private GameController gameController;
    public float tapCooldown;
    private float lastTimeTap;

    // Start is called before the first frame update
    void Start()
    {
        // Start sets this value, so a value set in the Inspector is replaced.
        tapCooldown = 0.12f;
        GameObject gameControllerObj = GameObject.FindWithTag("GameController");
        if (gameControllerObj != null)
        {
            gameController = gameControllerObj.GetComponent<GameController>();
        }
        if (gameController == null)
        {
            Debug.Log("Cannot find 'GameController' script");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Touches are ignored while the event system has a selected UI object.
        if((EventSystem.current.currentSelectedGameObject == null) && (Input.touchCount > 0))
        {
            // Only the first touch, on the frame it begins, counts; at 0.12 s cooldown, a tap at
            // 1.00 then one at 1.10 gives only the first.
            if ((Input.GetTouch(0).phase == TouchPhase.Began) && (Time.time - lastTimeTap > tapCooldown))
            {
                lastTimeTap = Time.time;
                if ((gameController.newBlock.name != null) && (gameController.isGameOn == true))
                {
                    gameController.StackBlock();
                }
            }
        }

        // Shares lastTimeTap with the touch path, so a tap and a Space press within the cooldown
        // stack only once.
        if (Input.GetKeyDown(KeyCode.Space) && (Time.time - lastTimeTap > tapCooldown))
        {
            lastTimeTap = Time.time;
            if ((gameController.newBlock.name != null) && (gameController.isGameOn == true))
            {
                gameController.StackBlock();
            }
        }
    }
}
