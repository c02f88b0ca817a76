/*
 * Once startAnimate is set, grows the object in x and y from its starting x scale toward maxScale
 * and spins it one full turn about z, turning on its child renderer first.
 */
using UnityEngine;


public class Spotanimation : MonoBehaviour
{
    public Vector3 pos;
    public float currentScale;
    public float maxScale;
    public float animationSpeed;
    public int rotationAxis;
    public bool startAnimate;
    public float curTime;

    public virtual void Start()
    {
        this.curTime = 0;
        // Only x is read, so y also starts from the x value once the animation begins.
        this.currentScale = this.transform.localScale.x;
        this.animationSpeed = 1f;
        this.maxScale = 120;

    }

    public virtual void Update()
    {
        if (startAnimate)
            doRotation();

    }

    public virtual void doRotation()
    {
        if (((MeshRenderer) this.GetComponentInChildren(typeof(MeshRenderer))).renderer.enabled == false)
            ((MeshRenderer) this.GetComponentInChildren(typeof(MeshRenderer))).renderer.enabled = true;
        // curTime rises by animationSpeed per second, so at the default speed of 1 the growth and
        // the turn finish after one second. Lerp clamps at 1, so later frames hold the final size
        // and angle.
        float h = Mathf.Lerp(this.currentScale, this.maxScale, curTime);

        float r = h;
        Vector3 t = this.transform.localScale;
        t.x = r;
        this.transform.localScale = t;
        r = h;
        Vector3 u = this.transform.localScale;
        u.y = r;
        this.transform.localScale = u;
        float e = Mathf.Lerp(0, 360, curTime);
        this.transform.rotation = Quaternion.Euler(this.transform.rotation.eulerAngles.x,
            this.transform.rotation.eulerAngles.y, e);
        this.curTime += Time.deltaTime * this.animationSpeed;
    }
    public virtual void Main()
    {
    }
}
