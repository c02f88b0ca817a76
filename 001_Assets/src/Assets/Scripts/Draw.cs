/*
 * Guides the player along a row of dots: the next few dots pulse as a growing and shrinking trail,
 * and holding the mouse near the current dot fills it and advances. Update calls pulsate while
 * dots remain. After the last dot it sets the animation flag and switches to changeGame, which
 * fades in an overlay number and then hands over to the Frame by setting its changing flag.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class Draw : MonoBehaviour {
    
    public GameObject[] dots;
    public bool active;
    /// <summary>
    /// Number of dots, starting at currentPoint, that pulsate shows; at most maxPoints.
    /// </summary>
    public int endPoint;
    public bool change;
    public float overlayAlpha;
    public int currentPoint;
    public int maxPoints;
    public Material full;
    public Material empty;
    public float pulseTimer;
    public bool pulseDirection;
    public int pulseCount;
    public GameObject frameParent;
    public GameObject overlayNumber;

    public AudioClip drawAudio;
    public AudioClip currentNumberSound;

    public new virtual void Start() {
        audio.clip = drawAudio;
        overlayNumber.renderer.enabled = false;
        maxPoints = 4;
        pulseCount = 1;
        pulseDirection = true;
        change = false;
        overlayAlpha = 0;
        for (int i = 0; i < dots.Length; i++) {
            dots[i].renderer.enabled = false;
        }
        // Only dots[1] starts visible, at 1 - 1/4 = 0.75 of the way from the empty to the full
        // material.
        dots[1].renderer.enabled = true;
        dots[1].renderer.material.Lerp(empty,full,1.0f - 1.0f/UnityBuiltins.parseFloat(maxPoints));
        endPoint = maxPoints;
    }
    
    public new virtual void Update() {
        if (!container.menuOpen) {
            if (Input.GetKey(KeyCode.Mouse0) && !change) {
                Vector2 p1;
                p1 = new Vector2(dots[currentPoint].transform.position.x, dots[currentPoint].transform.position.y);
                
                Vector2 p2;
                p2 = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
                // A dot counts as reached when the cursor's world x/y lies within twice the dot's
                // x scale of its centre.
                if (!(((p2-p1).magnitude > (dots[currentPoint].transform.localScale.x*2)))) {
                    dots[currentPoint].renderer.enabled = true;
                    dots[currentPoint].renderer.material = full;
                    if (currentPoint == 0) {audio.PlayOneShot(currentNumberSound);}
                    if (currentPoint + 1 < dots.Length) {
                        movePoint();
                    } else {
                        // Which animation flag is set depends on whether the Frame holds exactly
                        // two objects.
                        if (((Frame)frameParent.GetComponent(typeof(Frame))).objects.length == 2) {
                            QualedexAni.setAnimationFlag(((Threeinonemaster)((Frame)frameParent.GetComponent(typeof(Frame))).mObject.GetComponent(typeof(Threeinonemaster))).aniObject, 0);
                        } else {
                            QualedexAni.setAnimationFlag(((Threeinonemaster)((Frame)frameParent.GetComponent(typeof(Frame))).mObject.GetComponent(typeof(Threeinonemaster))).aniObject, 1);
                        }
                        change = true; 
                    }
                }
            }
            if (!change) {
                pulsate();   
            } else {
                changeGame();
            }
       
        }
        
    }
    
    /// <summary>
    /// With 10 dots, advancing to currentPoint 6 leaves 4 ahead, so dots[9] is revealed and
    /// endPoint stays 4. Advancing to 7 leaves 3, so endPoint becomes 3 and pulsate never indexes
    /// past the end.
    /// </summary>
    public virtual void movePoint() {
        currentPoint += 1;
        pulseCount = 1;
        pulseDirection = true;
        pulseTimer = 0f;
        if ((((dots.Length - currentPoint) >= maxPoints))) {
            dots[currentPoint + maxPoints - 1].renderer.enabled = true;
            endPoint = maxPoints;
        } else { 
            endPoint = dots.Length - currentPoint; 
        }
    }
    
    public virtual void changeGame() {
        int j;
        if (!((Frame)frameParent.GetComponent(typeof(Frame))).changing) {
            // The overlay is enabled only on the first frame, while alpha is still exactly 0, and
            // then fades in over about one second.
            if (overlayAlpha == 0) {overlayNumber.renderer.enabled = true;}
            Color tempColor;
            tempColor = overlayNumber.renderer.material.color;
            tempColor.a = overlayAlpha;
            overlayNumber.renderer.material.color = tempColor;
            overlayAlpha += Time.deltaTime;    
        }
        // Once fully faded, all dots are deactivated and the Frame's changing flag is set, which
        // also stops further fading here.
        if (!(overlayAlpha < 1 || ((Frame)frameParent.GetComponent(typeof(Frame))).changing)) {
            for (j = 0; j < dots.Length; j++) {
                dots[j].active=false;
            }
            ((Frame)frameParent.GetComponent(typeof(Frame))).changing = true;
        }
    }
    
    /// <summary>
    /// pulseTimer gains 5 per second, so pulseCount steps every 0.2 s, rising to endPoint and
    /// falling back to 0 in turn. Shown dots are shaded 0.8 for the first and 1/maxPoints less for
    /// each one after: 0.8, 0.55, 0.3, 0.05.
    /// </summary>
    public virtual void pulsate() {
        pulseTimer += Time.deltaTime*5;
        for (int i = 0; i < endPoint; i++) {
            if (i < pulseCount) {
                dots[currentPoint + i].renderer.enabled = true;
            } else {
                dots[currentPoint + i].renderer.enabled = false;
            }
            dots[currentPoint+i].renderer.material.Lerp(empty,full,0.8f - UnityBuiltins.parseFloat(i)/UnityBuiltins.parseFloat(maxPoints));
        }
        if (!(pulseTimer < 1)) {
            if (pulseDirection) {
                pulseCount += 1;
            } else { 
                pulseCount -= 1;
            }
            pulseTimer = 0;
        }
        if (pulseCount == 0 && !pulseDirection) {
            pulseDirection = true;
        } else if (pulseCount == endPoint && pulseDirection) { 
            pulseDirection = false;
        }
    }
}
