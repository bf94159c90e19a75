/*
 * Keeps a row of collected berry objects positioned relative to this object. FireController adds
 * each berry together with its slot offset, and LateUpdate slides every berry toward its slot.
 * Each pickup restarts a timer; when it expires, three or more berries are handed to
 * bonusEffect.MoveBonus, fewer are destroyed, and both lists are cleared. fireBerries[i] pairs
 * with berriesPosition[i], so the two lists must stay the same length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireBerries : MonoBehaviour {

    public float timeToCheck;
    public float offsetY;
    public float padding;
    public float moveSpeed;

    [HideInInspector]
    public List<GameObject> fireBerries = new List<GameObject>();
    [HideInInspector]
    public List<Vector3> berriesPosition = new List<Vector3>();

    public void StartTimer()
    {
        StopAllCoroutines();
        StartCoroutine(_StartTimer());
    }

    void LateUpdate()
    {
        if(fireBerries.Count > 0)
        {
            for (int i = 0; i < fireBerries.Count; i++)
            {
                // LateUpdate runs after movement, so slots follow this frame's final position;
                // MoveTowards caps each step at moveSpeed times the frame time.
                if (fireBerries[i].transform.position != transform.position + berriesPosition[i])
                {
                    fireBerries[i].transform.position = Vector3.MoveTowards(fireBerries[i].transform.position, transform.position + berriesPosition[i], moveSpeed * Time.deltaTime);
                }
            }
        }
    }

    public void AddPosition()
    {
        if (berriesPosition.Count == 0)
        {
            berriesPosition.Add(new Vector3(0, offsetY, 0));
        }
        else
        {
            // Each new slot sits one padding to the right of the last one; CenterPosition later
            // shifts the whole row.
            berriesPosition.Add(new Vector3(berriesPosition[berriesPosition.Count - 1].x + padding, offsetY, 0));
        }
    }
    
    public void CenterPosition()
    {
        for(int i = 0; i < berriesPosition.Count; i++)
        {
            if (i == 0)
            {
                // Centres the row on zero: with 3 slots and padding 1 the first x is -(1*2/2) =
                // -1, giving -1, 0, 1.
                berriesPosition[i] = new Vector3(-(padding * (berriesPosition.Count - 1) / 2), offsetY, 0);
            }
            else
            {
                berriesPosition[i] = new Vector3(berriesPosition[i - 1].x + padding, offsetY, 0);
            }
        }
    }

    public void MoveBerries()
    {
        if(fireBerries.Count >= 3)
        {
            foreach(GameObject go in fireBerries)
            {
                go.GetComponent<bonusEffect>().MoveBonus();
            }
        }
        else
        {
            foreach(GameObject go in fireBerries)
            {
                Destroy(go);
            }
        }
        // Clearing only drops the references; berries passed to MoveBonus are left to that
        // component.
        fireBerries.Clear();
        berriesPosition.Clear();
    }

    IEnumerator _StartTimer()
    {
        yield return new WaitForSeconds(timeToCheck);
        MoveBerries();
    }

}
