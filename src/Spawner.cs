using System.Linq;
using UnityEngine;

/// <summary>
/// Spawner for all objects
/// </summary>
public class Spawner : MonoBehaviour
{
    public GameObject[] obstacles; //array of obstacles
    public GameObject[] delayedObstacles;
    public GameObject[] bonuses; //array of bonuses
    public float offsetFromRight; //offset

    private float timeToSpawnMore;

    private float maxY; //max Y position of spawn
    private float minY; //min Y position pf spawn
    private float rightScreenEdge; //right screen border
    private bool spawnMore;

    private float bonusChance;
    private float obstacleChance;

    private bool startSpawn;

    private GameObject[] obstacleArray;

    private GameObject player;
    private float time;

    //setup variables
    private void Start()
    {
        bonusChance = GlobalController.instance.levelSettings.bonusChance;
        obstacleChance = GlobalController.instance.levelSettings.obstacleChance;
        timeToSpawnMore = GlobalController.instance.levelSettings.timeToSpawnMore;


       // This starts as the regular obstacles only, and delayed obstacles are added once
       // timeToSpawnMore has passed.
       obstacleArray = obstacles;
        

        maxY = FindObjectOfType<CameraMover>().cameraZone.y / 2; // get all objects by max and min Y
        minY = -maxY;

        //count right screen edge position
        rightScreenEdge = FindObjectOfType<CameraMover>().maxSize * Camera.main.aspect * 2
            - GlobalController.instance.levelSettings.playerOffset;

        //offset spawn zone (trigger)
        transform.position += Vector3.right * (rightScreenEdge + offsetFromRight);
        // The collider offset cancels the extra shift, so the trigger stays at the screen edge
        // while the object sits further right.
        GetComponent<BoxCollider2D>().offset = new Vector2(-offsetFromRight, 0);

        //setup trigger size
        GetComponent<BoxCollider2D>().size = new Vector2(1f, 15f);

        //cache player object
        player = GameObject.FindGameObjectWithTag("Player");
    }


    #region spawn events
    /// <summary>
    /// Entering collision event - spawn obstacle if it's needed
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        //if player is active and spawn has started
        if(player.activeInHierarchy && startSpawn)
        {
            SpawnObstacle();
        }
    }

    /// <summary>
    /// Choose random obstacle or bonus to instantiate and instantiate them
    /// </summary>
    private void SpawnObstacle()
    {
        // Random.Range with floats can return the upper bound, and Floor turns the result into an
        // integer bucket. A roll of exactly 0 falls to the obstacle branch. For example, with
        // bonus 20 and obstacle 80, rolls 1 to 20 give a bonus.
        float rand = Mathf.Floor(Random.Range(0, (bonusChance + obstacleChance)));

        #region bonus chance algorithm
        /// if it's in the bonus zone of chance=0 - instantiate,
        /// if we didn't instantiate it above of pass to
        /// new "chance zone" and check it - fill first zone
        /// with bonuses and second with obstacles
        /// until we won't instantiate something 
        if (rand > 0 && rand <= bonusChance)
        {
            // The integer roll is 0 to 99. Drop chances are stacked into consecutive ranges, so if
            // they sum below 100 some rolls spawn nothing.
            int dropRoll = Random.Range(0, 100); //random choose from 0 to 100
            int rangeStart = 0;

            for (int i = 0; i < bonuses.Length; i++)
            {
                //setup chance for every object from 0 to 100 in row
                int rangeEnd = rangeStart + bonuses[i].GetComponent<BonusChanceSetup>().dropChance;

                if (dropRoll >= rangeStart && dropRoll < rangeEnd)
                {
                    Instantiate(
                        bonuses[i],
                        new Vector3(transform.position.x, Random.Range(minY + 1.5f, maxY - 1), transform.position.z),
                        bonuses[i].transform.rotation);
                    //nothing to instantiate anymore
                    break;
                }
                rangeStart = rangeEnd;
            }
        }
        else
        {
            int dropRoll = Random.Range(0, 100);
            int rangeStart = 0;

            for (int i = 0; i < obstacleArray.Length; i++)
            {
                int rangeEnd;
                //before delayed obstacles are added use the normal drop chance, afterwards the delayed one
                if (!spawnMore)
                {
                    rangeEnd = rangeStart + obstacleArray[i].GetComponent<ObstacleChanceSetup>().dropChance;
                }
                else
                {
                    // After delayed obstacles are added, every entry uses withDelayedDropChance so
                    // that the combined ranges still share the 0 to 99 roll.
                    rangeEnd = rangeStart + obstacleArray[i].GetComponent<ObstacleChanceSetup>().withDelayedDropChance;
                }

                if (dropRoll >= rangeStart && dropRoll < rangeEnd)
                {
                    Instantiate(
                        obstacleArray[i],
                        new Vector3(transform.position.x, Random.Range(minY + 1.5f, maxY - 1), transform.position.z),
                        obstacleArray[i].transform.rotation);

                    break;
                }
                rangeStart = rangeEnd;
            }
        }
        #endregion



    }

    private void Update()
    {
        //calculate time
        if(startSpawn)
        time += Time.deltaTime;

        //if time exceeds time to spawn more, spawn and chose from all
        //obstacles and delayed obstacles
        if(time > timeToSpawnMore && !spawnMore)
        {
            // This runs once, since spawnMore blocks repeating it.
            obstacleArray = obstacles.Concat(delayedObstacles).ToArray();
            spawnMore = true;
        }
    }

    /// <summary>
    /// Start spawn of obstacles and bonuses switch
    /// </summary>
    private void StartSpawn()
    {
        startSpawn = true;
        // One spawn happens immediately, and later spawns are triggered by objects entering the
        // trigger.
        SpawnObstacle();
    }
    #endregion

    #region additional
    private void OnEnable()
    {
        Messenger.AddListener("startSpawn", StartSpawn);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("startSpawn", StartSpawn);
    }
    #endregion
}
