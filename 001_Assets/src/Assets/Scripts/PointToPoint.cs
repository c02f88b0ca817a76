/*
 * Runs a connect-the-dots game and draws the player's line as a mesh of thin quads. Update is a
 * string state machine: in "active", holding the mouse over the point numbered one past
 * activeNumber advances it. While dragging, the last quad in the vertex list is a live segment
 * from the last point to the cursor. In "animate" the picture's front fades in, and after that
 * endGame tears everything down. calculatePoints builds one quad's corners, addMeshes adds its two
 * triangles, calculateVertices overwrites the live quad, and drawMesh uploads the lists each
 * active frame.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using Array = UnityScript.Lang.Array;

[Serializable]
public class PointToPoint : MonoBehaviour {
    
    public GameObject[] imageFabs;
    
    public GameObject currentImage;
    public GameObject currentFront;
    public Vector3 origin;//where dragging begins & ends
    public Vector3 POD;//point of drag
    public Vector3 anchor;
    
    public Vector3 P0;
    public Vector3 P1;
    public Vector3 P2;
    public Vector3 P3;
    
    public float zVal;//z value of objects
    
    public Vector3 u;
    public Vector3 v;
    
    public float t;
    public float h;//box height
    public float angle;
    /// <summary>
    /// Growable lists feeding drawMesh. Every quad adds four vertices and six triangle indices, and
    /// uvs is rebuilt to match vertices.
    /// </summary>
    public Array vertices;
    public Array triangles;
    public Array uvs;
    
    public GameObject newObj;
    public Mesh mesh;
    public Material drawMat;
    
    public bool adding;
    public bool dragging;
    /// <summary>
    /// Number of the last point reached. The game is complete when it equals the Index.index of the
    /// current image.
    /// </summary>
    public int activeNumber;
    public string state;
    
    public int game;
    
    public float timer;

    public GameObject tutorialSlides;

    public GameObject mObject;

    public int audioIndex;

    public AudioClip tickSound;


    public new virtual void Start() {

        
        ((Menumaster)GameObject.Find("Home").GetComponent(typeof(Menumaster))).tutorialSlideFab = tutorialSlides;


        vertices = new Array();
        triangles = new Array();
        uvs = new Array();
        
        // h is the line's full thickness; each quad's corners sit h/2 either side of its centre
        // line.
        h = 0.03f;
        newObj = new GameObject("DrawLine");
        GameObject audioPlayer;
        Vector3 tempPos = newObj.transform.position;
        tempPos.z = -0.025f;
        newObj.transform.position = tempPos;
        newObj.AddComponent(typeof(MeshFilter));
        newObj.AddComponent(typeof(MeshRenderer));
        
        mesh = new Mesh();

        zVal = -0.005f;
        
        adding = false;
        dragging = false;
        u = Vector3.right;
        activeNumber = 0;
        state = "active";
        
        // The prefab chosen by game is instantiated at its own position. Its front object starts
        // fully transparent until the "animate" state fades it in.
        currentImage = (GameObject)GameObject.Instantiate(imageFabs[game], imageFabs[game].transform.position, Quaternion.identity);
        currentFront = ((Index)currentImage.GetComponent(typeof(Index))).varObject;
        currentFront.renderer.material.mainTexture = ((Index)currentFront.GetComponent(typeof(Index))).tex[0];
        
        Color tempColor;
        tempColor = currentFront.renderer.material.color;
        tempColor.a = 0;
        currentFront.renderer.material.color = tempColor;

        audioPlayer = GameObject.Find("helpAudio");
        if (audioPlayer != null) {
            audioPlayer.audio.clip = Masterfunctions.getAudio(audioIndex);
            // Help audio plays only on the first entrance for this audioIndex.
            if (audioPlayer.audio.clip != null && !container.firstEntrance[audioIndex]) {
                container.firstEntrance[audioIndex] = true;
                audioPlayer.audio.Play(44100);
               
            }
        }
    }
    
    public new virtual void Update() {
        if (!container.menuOpen) {
            RaycastHit hit;
            Ray ray;
            int i;
            int j;
            Color tempColor;
            if (state == "active") {
                // Reaching the last point switches to "animate" before any further input is read.
                if (activeNumber == ((Index)currentImage.GetComponent(typeof(Index))).index) {
                    state = "animate";
                    QualedexAni.setAnimationFlag(((Threeinonemaster)mObject.GetComponent(typeof(Threeinonemaster))).aniObject,0);

                } else if (Input.GetKey(KeyCode.Mouse0) && !Input.GetKeyUp(KeyCode.Mouse0)) {
                    // Runs each frame the button is held, except the frame of release. The cases
                    // below are: the ray hits the next point, hits something else, or hits
                    // nothing.
                    hit = default(RaycastHit);
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit)) {
                        if (hit.transform.tag == "point" && ((Index)hit.transform.GetComponent(typeof(Index))).index == activeNumber + 1) {
                            
                            activeNumber++;
                            // The tick's volume is scaled by container.Effects.
                            audio.PlayOneShot(tickSound, (audio.volume*container.Effects));
                            QualedexAni.setAnimationFlag(((Threeinonemaster)mObject.GetComponent(typeof(Threeinonemaster))).aniObject,1);

                            // origin is stored with z = zVal (-0.005), so once set it never equals
                            // Vector3.zero again. Zero therefore means no point has been reached
                            // yet and this is the first one.
                            if (origin == Vector3.zero) {
                                origin = new Vector3(hit.transform.position.x,hit.transform.position.y,zVal);
                                POD = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,zVal));
                                POD.z = zVal;
                                v = POD-origin;
                                calculatePoints();
                                vertices.Add(P0,P1,P2,P3);
                                addMeshes();
                                dragging = true;
                            } else {
                                // Dragging into the next point snaps the live quad's end onto it,
                                // turning it into a finished segment. Unless this was the last
                                // point, a copy of that quad is appended and reshaped into a new
                                // live quad from this point to the cursor.
                                if (dragging) {
                                    POD = new Vector3(hit.transform.position.x,hit.transform.position.y,zVal);
                                    calculatePoints();
                                    calculateVertices();
                                    if (activeNumber != ((Index)currentImage.GetComponent(typeof(Index))).index) {
                                        vertices.Add(P0,P1,P2,P3);
                                        addMeshes();
                                        origin = POD;
                                        POD = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,zVal));
                                        POD.z = zVal;
                                        calculatePoints();
                                        calculateVertices();
                                    }
                                } else {
                                    // Pressing straight onto the next point without a live quad
                                    // first adds a finished segment from the previous point. It
                                    // then adds a live quad from this point to the cursor.
                                    POD = new Vector3(hit.transform.position.x,hit.transform.position.y,zVal);
                                    v = POD-origin;
                                    calculatePoints();
                                    
                                    vertices.Add(P0,P1,P2,P3);
                                    addMeshes();
                                    origin = POD;
                                    POD = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,zVal));
                                    POD.z = zVal;
                                    
                                    v = POD-origin;
                                    calculatePoints();
                                    vertices.Add(P0,P1,P2,P3);
                                    addMeshes();
                                    calculateUV();
                                }
                                dragging = true;
                            }
                        }else if (!dragging) {
                            // Pressing anywhere once a point has been reached starts a live quad
                            // from origin toward the cursor.
                            if (origin != Vector3.zero) {
                                POD = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,zVal));
                                POD.z = zVal;
                                calculatePoints();
                                vertices.Add(P0,P1,P2,P3);
                                addMeshes();
                                dragging = true;
                            }
                        } else {
                            // While dragging off any point, the live quad just follows the cursor.
                            if (dragging) {
                                POD = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,zVal));
                                POD.z = zVal;
                                calculatePoints();
                                calculateVertices();
                            }
                        }
                    } else if (!dragging) {
                        if (origin != Vector3.zero) {
                            POD = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,zVal));
                            POD.z = zVal;
                            calculatePoints();
                            vertices.Add(P0,P1,P2,P3);
                            addMeshes();
                            dragging = true;
                        }
                    } else {
                        if (dragging) {
                            POD = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,zVal));
                            POD.z = zVal;
                            calculatePoints();
                            calculateVertices();
                        }
                    }
                    
                    // v, the direction that calculatePoints uses for the width offset, is
                    // refreshed from the current segment at the end of every held frame.
                    v = POD-origin;
                    calculateUV();
                }
                
                // On release the live quad is discarded by removing its four vertices, four uvs
                // and six triangle indices. A drag that didn't reach the next point leaves nothing
                // behind, and origin is kept so the next press resumes from the last point.
                if (Input.GetKeyUp(KeyCode.Mouse0) && dragging) {
                    for (i = 0; i < 4; i += 1) {
                        vertices.RemoveAt(vertices.length-1);
                        uvs.RemoveAt(uvs.length-1);
                    }
                    for (j = 0; j < 6; j += 1) {
                        triangles.RemoveAt(triangles.length-1);
                    }
                    dragging = false;
                    calculateUV();
                }
            } else if (state == "animate") {
                // The front fades from transparent to opaque over the first second. After that a
                // click, or timer passing 2 seconds, moves to "end", which calls endGame every
                // frame.
                if (!(timer >= 1)) {
                    tempColor = currentFront.renderer.material.color;
                    tempColor.a = Mathf.Lerp(0, 1, timer);
                    currentFront.renderer.material.color = tempColor;
                } else if (Input.GetKeyDown(KeyCode.Mouse0) || !(timer <= 2)) {
                    state = "end";
                }
                timer += Time.deltaTime;
            } else {
                endGame();
            }
            if (state == "active") {drawMesh();}

        }
    }
    
    /// <summary>
    /// Uploads the lists into the single reused mesh. Clear runs first so the previous triangle
    /// indices aren't checked against a shorter vertex array after a release.
    /// </summary>
    public virtual void drawMesh() {
        
        if (vertices.length > 0) {calculateUV();}
        
        mesh.Clear();
        mesh.vertices = (Vector3[])vertices.ToBuiltin(typeof(Vector3));
        mesh.uv = (Vector2[])uvs.ToBuiltin(typeof(Vector2));
        mesh.triangles = (int[])triangles.ToBuiltin(typeof(int));
        mesh.RecalculateNormals();
        // The first time through, the filter holds a different mesh object, which is destroyed
        // before the shared mesh is assigned; afterwards this check is false.
        if (((MeshFilter)newObj.GetComponent(typeof(MeshFilter))).mesh != mesh) {Destroy(((MeshFilter)newObj.GetComponent(typeof(MeshFilter))).mesh);}
        ((MeshFilter)newObj.GetComponent(typeof(MeshFilter))).mesh = mesh;
        
        newObj.renderer.material = drawMat;
    }
    
    /// <summary>
    /// Offsets both ends of the segment by h/2 perpendicular to v. With v along +x and h = 0.03, P0
    /// and P2 sit 0.015 below origin and POD, and P1 and P3 sit 0.015 above.
    /// </summary>
    public virtual void calculatePoints() {
        
        
        P0 = origin+Quaternion.Euler(0,0,-90)*(v.normalized*h/2);
        P1 = origin+Quaternion.Euler(0,0,90)*(v.normalized*h/2);
        P2 = POD+Quaternion.Euler(0,0,-90)*(v.normalized*h/2);
        P3 = POD+Quaternion.Euler(0,0,90)*(v.normalized*h/2);
        
        
    }
    
    /// <summary>
    /// Texture coordinates are the vertices' world x and y, so the material maps in world space
    /// rather than stretching along each segment.
    /// </summary>
    public virtual void calculateUV() {
        Vector3 vertex;
        uvs.Clear();
        for (int m =  0; m < vertices.length; m++) {
            vertex = (Vector3) vertices[m];
            uvs.Add(new Vector2(vertex.x,vertex.y));
        }    
    }
    
    /// <summary>
    /// Must follow the adding of four vertices. It joins them as triangles (P0, P1, P2) and (P2,
    /// P1, P3), covering the quad.
    /// </summary>
    public virtual void addMeshes() {
        
        triangles.Add(vertices.length - 4);
        triangles.Add(vertices.length - 3);
        triangles.Add(vertices.length - 2);
        
        triangles.Add(vertices.length - 2);
        triangles.Add(vertices.length - 3);
        triangles.Add(vertices.length - 1);
    }
    
    /// <summary>
    /// Overwrites the last four vertices, i.e. the live quad, with the current corners; does
    /// nothing when the list is empty.
    /// </summary>
    public virtual void calculateVertices() {
        
        if(vertices.length > 0) {
            vertices[vertices.length-4] = P0;
            vertices[vertices.length-3] = P1;
            vertices[vertices.length-2] = P2;
            vertices[vertices.length-1] = P3;
        }
    }
    
    /// <summary>
    /// Waits for the animation object's canChange, then destroys the image, its front and the line
    /// object. It then disables this component and sets gameEnd on the Threeinonemaster.
    /// </summary>
    public virtual void endGame() {
        if (((QualedexAni)((Threeinonemaster)mObject.GetComponent(typeof(Threeinonemaster))).aniObject.GetComponent(typeof(QualedexAni))).canChange) {
                if(currentImage!=null){
                    Destroy(currentImage);
                }
                if(currentFront!=null){
                    Destroy(currentFront);
                }
                if(newObj!=null){
                    Destroy(newObj);
                }
                enabled = false;
                ((Threeinonemaster)mObject.GetComponent(typeof(Threeinonemaster))).gameEnd = true;
        }
        
    }
}
