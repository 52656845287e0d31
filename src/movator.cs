using UnityEngine;

/// <summary>
/// Swings the new block from side to side between the two spawn sides until StackBlock removes it.
/// </summary>
public class movator : MonoBehaviour
{
    public float speed = 1.5f;

    private GameController gameController;
    private float direction;

    void Start()
    {
        gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
        direction = transform.position.x > 0 ? -1 : 1;
    }

    void Update()
    {
        Vector3 pos = transform.position;
        pos.x += direction * speed * Time.deltaTime;
        if (pos.x <= gameController.LeftSpawnPos.x)
        {
            pos.x = gameController.LeftSpawnPos.x;
            direction = 1;
        }
        else if (pos.x >= gameController.RightSpawnPos.x)
        {
            pos.x = gameController.RightSpawnPos.x;
            direction = -1;
        }
        transform.position = pos;
    }
}
