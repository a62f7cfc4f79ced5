using UnityEngine;

public class FishMovements : MonoBehaviour
{
    //movement config
    public Vector3 startingPoint;
    public float maxDist;
    public Vector3 rndShift;

    // Use this for initialization
    void Start()
    {
        startingPoint = transform.position;//startingpoint of the fish
        // The target is a random point up to maxDist from the start. Its height is reset to the
        // start height, so the fish only wanders horizontally.
        rndShift = startingPoint + maxDist * Random.insideUnitSphere;
        rndShift.y = startingPoint.y;//set back y to the same hight  
    }

    // Update is called once per frame
    void Update()
    {
        // Within 0.1 units the fish counts as arrived. MoveTowards advances 1 unit per second and
        // never overshoots the target.
        if (Vector3.Distance(transform.position, rndShift) > 0.1)
        {
            transform.position = Vector3.MoveTowards(transform.position, rndShift, Time.deltaTime);
            // Because the distance here is above 0.1, the look direction is never a zero vector.
            Quaternion rotation = Quaternion.LookRotation(rndShift - (Vector3)transform.position);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime);
        }
        //if the fish arrive to the random point than choose new random point for him
        else
        {
            rndShift = startingPoint + maxDist * Random.insideUnitSphere;
            rndShift.y = startingPoint.y;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Collision");
        foreach (ContactPoint contact in collision.contacts)
        {
            // Each contact overwrites the target, so only the last contact's normal counts. The
            // new target is measured from the starting point, not from where the hit happened.
            rndShift = startingPoint + maxDist * contact.normal;
            rndShift.y = startingPoint.y;
        }
    }
}
