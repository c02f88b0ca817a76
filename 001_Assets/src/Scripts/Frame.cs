/*
 * Runs a horizontal carousel of game items built from gamePrefabs in the order given by gameArr.
 * Start hands the tutorial slides to the Home object's Menumaster, plays the help clip for
 * audioIndex on first entrance, and builds three items. While changing is true, Update slides
 * every item left by one slot, shrinking the current item and enlarging the next, then advances
 * and enables the next item's Draw component. When only two items remain as a change starts,
 * endGame waits for the QualedexAni to allow it, clears the items and marks the Threeinonemaster
 * game as ended.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

public class Frame : MonoBehaviour
{
    public int items;
    public UnityScript.Lang.Array objects;
    public int currentItem;
    public bool changing;
    public float deltaPos;
    public float prevDeltaPos;
    public float margin;
    public float gameSize;
    public int[] gameArr;
    public String gameTypeString = "draw";
    public GameObject[] gamePrefabs;
    public GameObject mObject;
    public GameObject tutorialSlides;
    public int audioIndex;
    public AudioClip changeNumberAudio;

    public virtual void Start()
    {
        audio.clip = changeNumberAudio;
        ((Menumaster) GameObject.Find("Home").GetComponent(typeof(Menumaster))).tutorialSlideFab = tutorialSlides;
        var vAudio = GameObject.Find("helpAudio");
        if (vAudio != null)
        {
            vAudio.audio.clip = Masterfunctions.getAudio(audioIndex);
            // container.firstEntrance records which help clips have played, so each audioIndex
            // plays once; the 44100-sample delay postpones the start.
            if (vAudio.audio.clip != null && container.firstEntrance[audioIndex] != true)
            {
                container.firstEntrance[audioIndex] = true;
                vAudio.audio.Play(44100);
            }
        }
        initItems();
    }

    public virtual void Update()
    {
        if (changing)
        {
            if (objects.length == 2)
                endGame();
            else changeItem();
        }
    }

    public virtual void initItems()
    {
        gameSize = 1.5f;
        margin = 0.25f;
        objects = new UnityScript.Lang.Array();
        items = 0;
        // Three items are created up front, so gameArr needs at least three entries; the first
        // stays full size and active, the others start at four fifths of gameSize (1.2 of 1.5).
        for (int i = 0; i < 3; i++)
        {
            objects.Add(createItem(i));
            if (i != 0)
                ((GameObject) objects[i]).transform.localScale =
                    new Vector3(gameSize - (gameSize / 5), gameSize - (gameSize / 5), 1);
        }

        currentItem = 0;
        changing = false;
        enableObject();
    }

    public virtual void changeItem()
    {
        if (!audio.isPlaying) audio.Play();
        // deltaPos is 0 only on the first frame of a change. From the second item on, each change
        // appends the next gameArr entry while any remain, keeping one item queued to the right.
        if (deltaPos == 0)
        {
            disableObject();
            if (currentItem > 0 && items < gameArr.Length)
                objects.Add(createItem(objects.length));
        }

        ((GameObject) objects[currentItem]).transform.localScale = new Vector3(
            Mathf.Lerp(gameSize, gameSize - (gameSize / 5), deltaPos / (gameSize * 2 + margin)),
            Mathf.Lerp(gameSize, gameSize - (gameSize / 5), deltaPos / (gameSize * 2 + margin)),
            Mathf.Lerp(gameSize, gameSize - (gameSize / 5), deltaPos / (gameSize + margin)));
        ((GameObject) objects[currentItem + 1]).transform.localScale = new Vector3(
            Mathf.Lerp(gameSize - (gameSize / 5), gameSize, deltaPos / (gameSize * 2 + margin)),
            Mathf.Lerp(gameSize - (gameSize / 5), gameSize, deltaPos / (gameSize * 2 + margin)),
            Mathf.Lerp(gameSize - (gameSize / 5), gameSize, deltaPos / (gameSize + margin)));
        // deltaPos and every item advance 6 units per second; the slot width is gameSize*2+margin
        // = 3.25. On the final frame items move by only the remainder, 3.25 minus the previous
        // deltaPos, so a change shifts exactly one slot: with prevDeltaPos 3.0 and a 0.5 step,
        // they move 0.25.
        deltaPos += Time.deltaTime * 6;
        for (int i = 0; i < objects.length; i++)
        {
            if (deltaPos < gameSize * 2 + margin)
            {
                var pos = ((GameObject) objects[i]).transform.position;
                pos.x = ((GameObject) objects[i]).transform.position.x - Time.deltaTime * 6;
                ((GameObject) objects[i]).transform.position = pos;
            }
            else
            {
                var pos = ((GameObject) objects[i]).transform.position;
                pos.x = ((GameObject) objects[i]).transform.position.x - (gameSize * 2 + margin - prevDeltaPos);
                ((GameObject) objects[i]).transform.position = pos;
            }
        }

        prevDeltaPos = deltaPos;
        if (deltaPos >= gameSize * 2 + margin)
        {
            deltaPos = 0;
            changing = false;
            // After the first change the current item stays at index 1: removing objects[0] shifts
            // the new centre item into that index, so the list holds previous, current and next.
            if (currentItem == 1)
                destroyItem();
            else currentItem++;
            enableObject();
        }
    }

    public virtual GameObject createItem(int index)
    {
        GameObject obj = null;
        // The prefab is picked by items, the running count of created items, not by index, so
        // gameArr is consumed in order.
        obj = (GameObject) Instantiate(this.gamePrefabs[gameArr[items]],
            new Vector3(this.transform.position.x, this.transform.position.y, -0.2f),
            this.gamePrefabs[gameArr[items]].transform.rotation);
        obj.transform.localScale = new Vector3(gameSize, gameSize, 1);
        ((Draw) obj.GetComponent(typeof(Draw))).frameParent = this.gameObject;
        // Later items are hidden and placed one slot right of objects[index - 1], which must
        // already be in objects.
        if (index != 0)
        {
            foreach (MeshRenderer t in obj.GetComponentsInChildren(typeof(MeshRenderer)))
                t.enabled = false;
            GameObject prev = null;
            prev = objects[index - 1] as GameObject;
            obj.transform.position = new Vector3(prev.transform.position.x + gameSize * 2 + margin,
                this.transform.position.y, -0.1f);
            obj.transform.localScale = new Vector3(gameSize - (gameSize / 5), gameSize - (gameSize / 5), 1);
        }

        items++;
        return obj;
    }

    public virtual void destroyItem()
    {
        Destroy((UnityEngine.Object) objects[0]);
        objects.RemoveAt(0);
    }

    public virtual void disableObject()
    {
        {
            if (gameTypeString == "draw")
            {
                ((Draw) ((GameObject) objects[currentItem]).GetComponent(typeof(Draw))).enabled = false;
            }
            else
            {
            }
        }
    }


    public virtual void enableObject()
    {
        {
            if (gameTypeString == "draw")
            {
                ((Draw) ((GameObject) objects[currentItem]).GetComponent(typeof(Draw))).enabled = true;
            }
            else
            {
            }
        }
    }

    public virtual void deleteScene()
    {
        for (int i = 0; i < objects.length; i++)
            if (!RuntimeServices.EqualityOperator(objects[i], null))
                Destroy((UnityEngine.Object)objects[i]);
        objects.Clear();
    }

    public virtual void endGame()
    {
        // While canChange is false, changing stays true and Update calls endGame again each frame;
        // disabling this component afterwards stops Update.
        if (((QualedexAni) ((Threeinonemaster) mObject.GetComponent(typeof(Threeinonemaster))).aniObject
            .GetComponent(typeof(QualedexAni))).canChange)
        {
                deleteScene();
                enabled = false;
                ((Threeinonemaster) mObject.GetComponent(typeof(Threeinonemaster))).gameEnd = true;
            }

    }

    public virtual void Main()
    {
    }
}
