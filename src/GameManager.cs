using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    bool gameStarted;

    private void Update()
    {
        // The first click hides the parent of the first Text found and sets Ball.Move.
        if (!gameStarted && Input.GetMouseButtonDown(0))
        {
            FindObjectOfType<Text>().transform.parent.gameObject.SetActive(false);
            Ball.Move = gameStarted = true;
        }
    }
}
