/*
 * Drives the ball from the first click to a win or a restart. The ball stays kinematic until
 * FirstStep, and after that each collision with a tagged object bounces it upward and may add to
 * the score. When the ball leaves a scoring object, the hit piece is destroyed and removed from
 * its block's destroyedBlocks list, and then every block is checked for being empty. An emptied
 * block is removed from GameMaster.blocks. If it was the last block, GameMaster.LevelCompleted
 * runs; otherwise the Holder slides and RandomPlacer lays out new prefabs. Touching a Die object
 * shatters the ball and reloads the scene, and scene names are parsed as level numbers to choose
 * between single-block and RandomPlacer handling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Rigidbody), typeof(SphereCollider))]
public class BallManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at whichever BallManager woke last.
    /// </summary>
    public static BallManager instance;
    private GameMaster gm;
    private BlockScript bScript;
    public bool move;
    public ParticleSystem blockDestroy;
    public ParticleSystem extraPointDestroy;
    public GameObject ballPieces;
    /// <summary>
    /// Set on entering a Destroy, ExtraPoint or Diamond object and cleared on leaving it, so a
    /// single contact scores once even if further enter events arrive before the exit.
    /// </summary>
    bool isCollided;
    Rigidbody rb;
    public Texture[] ballTextures;
    public Material ball;
    public Material ballpiecesTexture;
    private GameObject tempParticle1;
    private GameObject tempParticle2;
    GameObject tempInstantiatedPrefab;
    GameObject temp;
    

    private void Awake()
    {
        instance = this;       
        rb = GetComponent<Rigidbody>();
    }

    void Start()
    {
        gm = FindObjectOfType<GameMaster>();
        // Menu.activeBall must be a valid index into ballTextures. The ball and its shatter pieces
        // get the same texture so they match.
        ball.mainTexture = ballTextures[Menu.activeBall];
        ballpiecesTexture.mainTexture = ballTextures[Menu.activeBall];
    }

    public void FirstStep()
    {
        move = true;
        // The ball stays kinematic until the first click, which GameMaster.Update turns into this
        // call, so physics only takes over from this point.
        rb.isKinematic = false;
    }

    private void OnCollisionEnter(Collision other)
    {
        if (move)
        {
            if (other.gameObject.tag == "Destroy" && !isCollided)
            {
                isCollided = true;
                // The velocity is replaced, not added to, so each bounce starts at the same upward
                // speed no matter how the ball was falling.
                rb.velocity = new Vector3(0, 250 * Time.deltaTime, 0);
                gm.score++;
                ScoreCalculator();
                gm.audioSource.PlayOneShot(gm.step);

            }
            if (other.gameObject.tag == "ExtraPoint" && !isCollided)
            {
                isCollided = true;
                rb.velocity = new Vector3(0, 250 * Time.deltaTime, 0);
                gm.score += 2;
                ScoreCalculator();
                gm.audioSource.PlayOneShot(gm.extraPoint);
            }

            if (other.gameObject.tag == "Diamond" && !isCollided)
            {
                isCollided = true;
                rb.velocity = new Vector3(0, 250 * Time.deltaTime, 0);
                gm.score ++;
                gm.diamondScore ++;
                ScoreCalculator();
            }

            // Opening objects have no isCollided guard and give no points. They only bounce the
            // ball and get a spring punch 0.2 units down.
            if (other.gameObject.tag == "Opening")
            {
                rb.velocity = new Vector3(0f, 250 * Time.deltaTime + Mathf.PerlinNoise(100,100), 0);
                iTween.PunchPosition(other.gameObject, iTween.Hash("y", -0.2f, "time", 0.8f, "easeType", iTween.EaseType.spring));
                gm.audioSource.PlayOneShot(gm.step);
            }


            // This is ignored once the level-complete panel is showing, so the ball cannot die
            // after the level is won.
            if (other.gameObject.tag == "Die" && !gm.lvlCompletePanel.activeInHierarchy)
            {
                gm.audioSource.PlayOneShot(gm.brickBreak);
                gameObject.SetActive(false);
                //Pieces of Ball 
                Instantiate(ballPieces, transform.position, Quaternion.identity);
                // The ball is hidden first so the shatter pieces appear in its place, and the
                // reload follows half a second later.
                Invoke("RestartingTheLevel", 0.5f);
            }
        }
    }

    void RestartingTheLevel()
    {
        // Reloading the active scene by name restarts the level from scratch, so the score goes
        // back to 0 through GameMaster.Ingame.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private void OnCollisionExit(Collision other)
    {
        if (move)
        {
            if (other.gameObject.tag == "Destroy" && isCollided)
            {
                isCollided = false;
                // For a Destroy piece, any random prefab resting on it is cleared along with it
                // before the completion check.
                CheckingforAssociatedGO(other.gameObject);
                // The particle is spawned one unit below the ball, on the broken piece, and
                // destroyed after one second.
                tempParticle1 = Instantiate(blockDestroy.gameObject, transform.localPosition - Vector3.up, Quaternion.identity);
                Destroy(tempParticle1, 1f);
                CheckingCompletionofBlock();
            }

            if (other.gameObject.tag == "ExtraPoint" && isCollided)
            {
                isCollided = false;
                // For a pickup, the piece removed is the one getDownObject's downward raycast
                // found beneath it; then the pickup itself is destroyed.
                RemovingAssociatedGoFromBlocksList(other.gameObject.GetComponent<getDownObject>().belowGO);
                Destroy(other.gameObject);
                tempParticle2 = Instantiate(blockDestroy.gameObject, transform.localPosition - Vector3.up, Quaternion.identity);
                Destroy(tempParticle2, 1f);
                CheckingCompletionofBlock();
            }
            if (other.gameObject.tag == "Diamond" && isCollided)
            {
                isCollided = false;
                RemovingAssociatedGoFromBlocksList(other.gameObject.GetComponent<getDownObject>().belowGO);
                Destroy(other.gameObject);
                tempParticle1 = Instantiate(blockDestroy.gameObject, transform.localPosition - Vector3.up, Quaternion.identity);
                Destroy(tempParticle1, 1f);
                CheckingCompletionofBlock();

            }
        }
    }

    /// <summary>
    /// The diamond total and the best score are saved to PlayerPrefs on every change. The best
    /// score is read back each time, so for example a score of 12 against a stored 10 saves 12 and
    /// updates the label.
    /// </summary>
    void ScoreCalculator()
    {
        gm.diamondScoreTxt.text = gm.diamondScore.ToString();
        PlayerPrefs.SetInt("DiamondScore", gm.diamondScore);
        gm.scoreTxt.text = gm.score.ToString();
        gm.bestScore = PlayerPrefs.GetInt("BestScore");
        if (gm.score > gm.bestScore)
        {
            gm.bestScore = gm.score;
            gm.bestScoreTxt.text = "Best : " + gm.bestScore.ToString();
            PlayerPrefs.SetInt("BestScore", gm.bestScore);
        }
    }

    void CheckingforAssociatedGO(GameObject associatedGO)
    {
        // int.Parse throws if the scene name is not numeric. Levels above 32 that have a
        // RandomPlacer search its placed prefabs for one whose belowGO has the same name as the
        // hit piece.
        if(int.Parse(SceneManager.GetActiveScene().name)>32 && RandomPlacer.instance !=null)
        {
            for (int i = 0; i < RandomPlacer.instance.instantiatedPrefab.Count; i++)
            {
                    // Matching is by name, not by reference, so pieces that share a name count as
                    // the same piece.
                    if (associatedGO != null && RandomPlacer.instance.instantiatedPrefab[i] != null && associatedGO.name == RandomPlacer.instance.instantiatedPrefab[i].GetComponent<getDownObject>().belowGO.name)
                {
                    RemovingAssociatedGoFromBlocksList(associatedGO);
                    // The reference is kept before the list entry is removed so the prefab can
                    // still be destroyed afterward.
                    tempInstantiatedPrefab = RandomPlacer.instance.instantiatedPrefab[i];
                    if(RandomPlacer.instance.instantiatedPrefab[i].name =="ExtraPoint")
                    {
                        tempParticle2 = Instantiate(extraPointDestroy.gameObject, transform.localPosition, Quaternion.identity);
                        Destroy(tempParticle2, 1f);
                    }
                    RandomPlacer.instance.instantiatedPrefab.Remove(RandomPlacer.instance.instantiatedPrefab[i]);
                    Destroy(tempInstantiatedPrefab);
                    // Only the first matching prefab is handled.
                    break;
                }
            }
        }
        else
        {
            // Levels up to 32, or levels without a RandomPlacer, have a single active block at
            // index 0.
            gm.blocks[0].GetComponent<BlockScript>().destroyedBlocks.Remove(associatedGO);
            Destroy(associatedGO);
        }
    }

    void RemovingAssociatedGoFromBlocksList(GameObject associatedGO)
    {
        // Levels above 32 scan every block's list for an entry with the same name, then remove the
        // piece by reference and destroy it. Lower levels only touch the first block.
        if (int.Parse(SceneManager.GetActiveScene().name) > 32)
        {
            for (int i = 0; i < gm.blocks.Count; i++)
            {

                for (int j =0; j < gm.blocks[i].GetComponent<BlockScript>().destroyedBlocks.Count; j++)
                {
                    if (gm.blocks[i].GetComponent<BlockScript>().destroyedBlocks[j].name == associatedGO.name&& associatedGO && gm.blocks[i].GetComponent<BlockScript>().destroyedBlocks[j])
                    {
                        gm.blocks[i].GetComponent<BlockScript>().destroyedBlocks.Remove(associatedGO);
                        Destroy(associatedGO);
                    }
                }
                    
            }
        }
        else
        {
            gm.blocks[0].GetComponent<BlockScript>().destroyedBlocks.Remove(associatedGO);
            Destroy(associatedGO);
        }
    }

    /// <summary>
    /// Any block whose list has become empty is taken out of the list and destroyed.
    /// </summary>
    void CheckingCompletionofBlock()
    {
        for (int i = 0; i < gm.blocks.Count; i++)
        {
            if (gm.blocks[i].GetComponent<BlockScript>().destroyedBlocks.Count == 0)
            {
                temp = gm.blocks[i];
                gm.blocks.Remove(gm.blocks[i]);
                Destroy(temp);
                if(GameMaster.instance.blocks.Count == 0)
                {
                    // The coroutine is started on gm, so it runs on the GameMaster object.
                    gm.StartCoroutine(gm.LevelCompleted());
                }
                else
                {
                    // With blocks left, the Holder slides to y 33 over 0.2 seconds and the new
                    // first block loses its TopSpikes child. The Holder's rotation is reset and
                    // RandomPlacer is cleared and refilled for that block.
                    iTween.MoveTo(gm.Holder, iTween.Hash("y", 33f, "easeType", iTween.EaseType.linear, "time", 0.2f));

                    foreach (Transform child in gm.blocks[0].transform)
                    {
                        if (child.name == "TopSpikes")
                        {
                            Destroy(child.gameObject);
                        }
                    }
                    gm.Holder.transform.eulerAngles = Vector3.zero;
                    RandomPlacer.instance.ClearingTheList();
                    RandomPlacer.instance.CreatingandArrangingPrefabs();
                }
                
            }
        }
    }
}
