using UnityEngine;

/// <summary>
/// On the blocks of modes 4 to 6, disabled until StackBlock enables it. A stacked block that
/// touches another stacked block of the same prefab removes itself; in mode 6 it also counts
/// towards that prefab's stage goal.
/// </summary>
public class BlockScript : MonoBehaviour
{
    private GameController gameController;

    void Awake()
    {
        gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
    }

    void OnCollisionEnter(Collision collision)
    {
        BlockScript other = collision.gameObject.GetComponent<BlockScript>();
        if (!enabled || other == null || !other.enabled || collision.gameObject.name != gameObject.name)
        {
            return;
        }

        Destroy(gameObject);

        if (gameController.currentGameMode == 6)
        {
            // GoalBlocks holds the goal prefab names in slot order: index i is GoalBlockCount_(i+1).
            int slot = gameController.GoalBlocks.IndexOf(gameObject.name.Replace("(Clone)", ""));
            if (slot == 0)
            {
                gameController.GoalBlockCount_1--;
            }
            else if (slot == 1)
            {
                gameController.GoalBlockCount_2--;
            }
            else if (slot == 2)
            {
                gameController.GoalBlockCount_3--;
            }
            else if (slot == 3)
            {
                gameController.GoalBlockCount_4--;
            }
            else if (slot == 4)
            {
                gameController.GoalBlockCount_5--;
            }
            gameController.UpdateGoalBlocksCounts();
        }
    }
}
