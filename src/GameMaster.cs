/*
 * Holds the level's shared state and UI, which BallManager reads and updates. Awake sets the
 * static instance, resets the texts, finds the Holder, picks a random block colour and lists the
 * blocks, so all of this exists before any Start runs. Update waits for the first click to release
 * the ball. LevelCompleted then shows the panel, marks the scene as passed and shows an ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameMaster : MonoBehaviour
{
    public static GameMaster instance;
    [HideInInspector] public int score;
    [HideInInspector] public int bestScore;
    [HideInInspector] public int diamondScore;
    public Text startTxt;
    public Text scoreTxt;
    public Text bestScoreTxt;
    public Text diamondScoreTxt;
    public Text lvlCompletedTxt;
    public GameObject ingamePanel;
    public GameObject lvlCompletePanel;
    [HideInInspector] public GameObject Holder;
    [HideInInspector] public GameObject baseBlock;
    public Material blockMaterial;
    public List<GameObject> blocks;
    private bool gameStarted;
    public Color[] AllColors;
    public AudioSource audioSource;
    public AudioClip brickBreak;
    public AudioClip complete;
    public AudioClip step;
    public AudioClip extraPoint;

    

    private void Awake()
    {
        instance = this;
        Ingame();
    }

    void Ingame()
    {
        scoreTxt.text = "0";
        bestScoreTxt.text = "Best: " + PlayerPrefs.GetInt("BestScore");
        // The diamond total carries over between levels and runs, while the score starts from zero
        // each time.
        diamondScore = PlayerPrefs.GetInt("DiamondScore");
        diamondScoreTxt.text = string.Empty + diamondScore;
        // GameObject.Find returns only active objects with this exact name, and every block is
        // found under it.
        Holder = GameObject.Find("Holder");
        ChangingColorofBlocks();
        GettingBlocksintoList();
    }

    // Update is called once per frame
    void Update()
    {
        // gameStarted makes sure only the first click starts the ball.
        if (!gameStarted && Input.GetMouseButtonDown(0))
        {
            startTxt.gameObject.SetActive(false);
            FindObjectOfType<BallManager>().FirstStep();
            gameStarted = true;
        }

    }

    void ChangingColorofBlocks()
    {
        // Random.Range with ints excludes the upper bound, so any colour index from 0 to Length-1
        // can be picked. Because the material is shared, every block using it changes colour.
        blockMaterial.color = AllColors[Random.Range(0, AllColors.Length)];
    }

    public void GettingBlocksintoList()
    {
        blocks = new List<GameObject>();
        foreach (Transform child in Holder.transform)
        {
            // The BaseBlock child is kept as baseBlock, BaseBlock (1) is skipped, and every other
            // child becomes a block in hierarchy order. BallManager treats blocks[0] as the
            // current block.
            if (child.name != "BaseBlock"&&child.name != "BaseBlock (1)")
                blocks.Add(child.gameObject);
            else if(child.name == "BaseBlock")
            {
                baseBlock = child.gameObject;
            }
        }
    }

    public IEnumerator LevelCompleted()
    {
        yield return new WaitForSeconds(0.5f);
        audioSource.PlayOneShot(complete);
        lvlCompletePanel.SetActive(true);
        lvlCompletedTxt.text = "Level " + SceneManager.GetActiveScene().name + " Passed";
        // Storing "1" under the scene's name marks that level as passed.
        PlayerPrefs.SetString(SceneManager.GetActiveScene().name, "1");
        AdManager.instance.ShowAd(string.Empty);
        iTween.ScaleTo(GameObject.Find("Icon"), iTween.Hash("x", 1.2, "y", 1.2, "z", 1.2, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
    }

    public void LevelSelection()
    {
        SceneManager.LoadScene("Menu");
    }
}
