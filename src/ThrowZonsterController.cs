/*
 * Schedules throws across the throw points and launches the skating Emily object. Control passes
 * to one randomly chosen ThrowZonster at a time and returns through ReceiveThrowControl. While
 * Emily skates, SkatingDone has not yet arrived and no throws start.
 */
using UnityEngine;

public class ThrowZonsterController : MonoBehaviour
{
    public ThrowZonster[] throwPoints;
    int maxThrowPoints;
    bool haveControl;
    float nextFireTime;
    float fireCounter;
    
    public GameObject emilySkate;
    bool emilyNotSkating;
    float emilyDirection = 1f;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        emilyNotSkating = true;
        CalculateNextFireTime();
        haveControl = true;
        maxThrowPoints = throwPoints.Length;

        // SpawnEmily flips the direction before using it, so the first skate direction is random
        // and later ones alternate.
        if(Random.Range(0, 100) < 50)
            emilyDirection = -1f;

        SpawnEmily();   //For the first time
    }
    
    void SpawnEmily()
    {
        emilyDirection *= -1f;
        emilyNotSkating = false;
        GameObject emily = (GameObject) Instantiate(emilySkate, new Vector3(0f, 0f, 460f), Quaternion.identity);
        emily.SendMessage("Init", emilyDirection, SendMessageOptions.RequireReceiver);

    }

    // Update is called once per frame
    void Update()
    {
        if(haveControl)
        {
            fireCounter += Time.deltaTime;

            if(GameStatusManager.current.IsGameRunning() && fireCounter > nextFireTime)
            {
                // Once the interval has passed, each running frame has a 10% chance to send Emily
                // out. While she skates the counter keeps growing, so the next running frame after
                // SkatingDone either sends her again or starts a throw.
                if(Random.Range(0, 1000) < 100 && emilyNotSkating)
                {
                    SpawnEmily();
                }

                if(emilyNotSkating)
                {
                    // Control stays off until the chosen point calls ReceiveThrowControl, so only
                    // one point fires at a time.
                    haveControl = false;
                    fireCounter = 0f;

                    DirectThrowPointToFire();
                }
            }
        }
    }

    void DirectThrowPointToFire()
    {
        int pickAThrowPoint = Random.Range(0, maxThrowPoints);
        throwPoints[pickAThrowPoint].StartFiring();
    }

    public void ReceiveThrowControl()
    {
        fireCounter = 0f;
        CalculateNextFireTime();
        haveControl = true;
    }

    void CalculateNextFireTime()
    {
        nextFireTime = Random.Range(GameDataManager.current.GetZonsterThrowMinimumFireInterval(), GameDataManager.current.GetZonsterThrowMaximumFireInterval());
    }
    
    public void SkatingDone()
    {
        emilyNotSkating = true;
    }
}
