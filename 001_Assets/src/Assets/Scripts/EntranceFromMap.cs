/*
 * Copies the rule values set on this entrance into shared container state when setRules is called;
 * Update does nothing.
 */
using UnityEngine;

public class EntranceFromMap : MonoBehaviour
{
    public float tc;
    public int ac;
    public string gameType;
    public string gameString;
    public int nLength;
    public int level;
    public int entranceNumber;
    public bool tens;
    public bool canClick;
    
    public virtual void Update()
    {
    }
    
    public virtual void setRules()
    {
        // Criteria, tens and fromMap go to static container fields, and the rest go to the
        // container component on the object named Master, which must exist.
        container.timeCriteria = tc;
        container.abilityCriteria = ac;
        container.tens = tens;
        GameObject.Find("Master").GetComponent<container>().numberLength = nLength;
        GameObject.Find("Master").GetComponent<container>().masterString = gameString;
        GameObject.Find("Master").GetComponent<container>().entranceNumber = entranceNumber;
        GameObject.Find("Master").GetComponent<container>().currentLevel = level;
        container.fromMap = true;
    }
}
