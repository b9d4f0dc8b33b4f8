using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    bool gameStarted;

    private void Update()
    {
        // The first click hides the parent of the first Text found and starts the ball, as GameMaster does.
        if (!gameStarted && Input.GetMouseButtonDown(0))
        {
            FindObjectOfType<Text>().transform.parent.gameObject.SetActive(false);
            FindObjectOfType<BallManager>().FirstStep();
            gameStarted = true;
        }
    }
}
