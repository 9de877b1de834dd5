/*
 * Runs a ball-and-rings game: the ball bounces down through rings hung on a cylinder that the
 * player turns by mouse drag or touch. Start tints the ball, cuts the gap in the first ring and
 * builds up to seven more rings below it. Update turns the rings, runs a hold-to-drop mode while
 * the score is 30, eases the camera toward the ring last hit, and adds rings as the ball descends.
 * Physics callbacks decide the outcome: solid segments bounce the ball, blue ones pause the game
 * behind a revive panel, and trigger segments shatter and score their ring. Ring placement shares
 * _currentScale, stage, pos and index2 between Start, Update, CreatBox and xiaochu.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    //小球前方轨迹方向
    public Transform playerTransform;
    //小球和相机的位置差
    private Vector3 offset;
    //小球的刚体组件
    public Rigidbody _rigidbody;
    public int force;
    //圆盘预制体
    public GameObject Scale;
    //产生一个随机数
    int gapStart;
    //旋转圆柱体
    public GameObject Cylinder;
    /// <summary>
    /// The most recently placed ring; CreatBox puts the next one 3 units below it.
    /// </summary>
    private  GameObject _currentScale;
    private Vector3 record;
    //圆盘
    private GameObject currentTorus;
    private GameObject mainCamera;

    /// <summary>
    /// Height mark for making more rings, moved by CreatBox to every third ring it builds.
    /// </summary>
    private Vector3 pos;
    //游戏Player层四个quan
    public Transform[] QuanArr;
    private int ArrIndex = 0;
    //物体存储游戏Player中生成的圆环
    Queue<GameObject> quanQueue;
    Queue<GameObject> texiao_Image;
    //游戏分数
    private int score = 0;
    public Button fuhuo_Btn;
    public Button chongshi_Btn;
    public Button start_btn;
    public GameObject BG;
    public GameObject BGGGG;
    /// <summary>
    /// Time of the last collision, or of Start; OnCollisionEnter measures the gap between hits from
    /// it.
    /// </summary>
    private float tim;
    public GameObject ScaleZhu;

    private Rigidbody rig;
    private GameObject dangqian;
    public int downforce;
    private Touch oldTouch1;  //上次触摸点1(手指1)
    private Touch oldTouch2;  //上次触摸点2(手指2)
    private bool canBounce = true;
    /// <summary>
    /// Counts rings 1 to 3 in CreatBox, then wraps to 0.
    /// </summary>
    private int index2 = 0;
    private Vector3 aa = Vector3.zero;
    private bool shengcheng = true;
    private Vector3 presentPos;
    private Rigidbody rrr;

    //计时
    private float _dateTime = 0;
    //是否开启了计时
    private bool isPlay = false;
    //是否暴走
    private bool baozou = false;
    private Vector3 pos2;
    public GameObject stage;
    public GameObject iiimage;
    public GameObject kong;

    public GameObject Panel;
    public Text TotalScoreText;
    public GameObject Sphere;
    public AudioSource collisionAudio;
    /// <summary>
    /// Where the ball was when it hit a blue segment; a revive puts it back 2 units above.
    /// </summary>
    private Vector3 Die_pos;

    private void Awake()
    {
        // Doubling timeScale also doubles every WaitForSeconds below, since those run on scaled
        // time, so Wait(2f) lasts one real second.
        Time.timeScale = 2;
        quanQueue = new Queue<GameObject>();
        texiao_Image = new Queue<GameObject>();
    }

    void Start()
    {
        // Eight skin ids each pick a tint; any other value leaves the material colour as it is.
        switch (Item.pifuid)
        {
            case 0:
                gameObject.transform.GetComponent<MeshRenderer>().material.color = new Color(70 / 255f, 170 / 255f, 200 / 255f, 255 / 255f);

                break;

            case 1:
                gameObject.transform.GetComponent<MeshRenderer>().material.color = new Color(70 / 255f, 220 / 255f, 180 / 255f, 255 / 255f);

                break;
            case 2:
                gameObject.transform.GetComponent<MeshRenderer>().material.color = new Color(74 / 255f, 206/ 255f, 81 / 255f, 255 / 255f);

                break;

            case 3:
                gameObject.transform.GetComponent<MeshRenderer>().material.color = new Color(80 / 255f, 220 / 255f, 200 / 255f, 255 / 255f);

                break;
            case 4:
                gameObject.transform.GetComponent<MeshRenderer>().material.color = new Color(90/255f, 80/255f, 180/255f, 255 / 255f);

                break;
            case 5:
                gameObject.transform.GetComponent<MeshRenderer>().material.color = new Color(170/ 255f, 70 / 255f, 190 / 255f, 255 / 255f);

                break;
            case 6:
                gameObject.transform.GetComponent<MeshRenderer>().material.color = new Color(219/ 255f, 58 / 255f, 58/ 255f, 255 / 255f);

                break;
            case 7:
                gameObject.transform.GetComponent<MeshRenderer>().material.color = new Color(220/ 255f, 190/ 255f, 50/ 255f, 255 / 255f);

                break;
        }

        //计时开始
        tim = Time.time;

        // Works only in an Android player build, where UnityPlayer exposes currentActivity; the
        // outcome comes back through Buy_Fuhuo_CallBack.
        fuhuo_Btn.onClick.AddListener(() =>
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                //去访问安卓的代码
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))//获取当前活动
                //开始支付 传递支付的金额
                jo.Call("doPay", 2);
        });
        // LoadScene finishes on the next frame, so Begin.yincang is already cleared when the new
        // scene starts.
        chongshi_Btn.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("Begin");
            Begin.yincang = false;
        });

        //产生1-9的随机数

        gapStart = UnityEngine.Random.Range(1, 10);

        // Turns children gapStart and gapStart+1 of the starting ring into invisible triggers, the gap
        // the ball drops through.
        for (int index = 0; index <2; index++)
        {
            // Unity needs a convex MeshCollider before it can act as a trigger, so convex is set
            // first.
            stage.transform.GetChild(gapStart + index).GetComponent<MeshCollider>().convex = true;         //设置为凸型
            stage.transform.GetChild(gapStart + index).GetComponent<MeshCollider>().isTrigger = true;         //设置为触发器
            stage.transform.GetChild(gapStart + index).GetComponent<MeshRenderer>().enabled = false;
        }

        // The template ring becomes the reference the first generated ring hangs 3 below.
        kong = stage;
        _currentScale = Scale;

        // A starting value only; CreatBox overwrites pos when index2 reaches 3.
        pos = _currentScale.transform.position;

        if (stage !=null)
            CreatBox();

        CreatBox();
        CreatBox();

        CreatBox();
        CreatBox();
        CreatBox();
        CreatBox();

        //记录小球和相机的距离
        offset = transform.position - playerTransform.position;
        mainCamera = Camera.main.gameObject;
    }

    /// <summary>
    /// On "1" the ball goes back above its death point, the panel closes and play resumes at double
    /// speed. The collider stays a trigger for 2 scaled seconds so the ball can drop clear of the
    /// blue segment; any other state leaves the game paused.
    /// </summary>
    void Buy_Fuhuo_CallBack(string state)
    {
        if (state == "1")
        {
            transform.position = Die_pos+ new Vector3(0, 2, 0);
            Panel.SetActive(false);
            Time.timeScale = 2;
            this.transform.GetComponent<Collider>().isTrigger = true;

            StartCoroutine(Wait());
        }
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(2f);
        this.transform.GetComponent<Collider>().isTrigger = false;
    }

    /// <summary>
    /// Clears velocity first so every bounce reaches the same height whatever the fall speed;
    /// clearing canBounce blocks a second push until OnCollisionExit.
    /// </summary>
    void Adforce()
    {
        //归零

        _rigidbody.velocity = Vector3.zero;
        _rigidbody.AddForce(Vector3.up * force);
        canBounce = false;
    }

    /// <summary>
    /// Shatters the ring that owns the touched segment: each of the first 36 children gets a
    /// Rigidbody, loses its collider and is pushed away from the ball. Any NullReferenceException
    /// ends the loop quietly. This also runs every physics step through OnTriggerStay.
    /// </summary>
    private void sankai(Collider other)
    {
        try
        {

            for (int i = 0; i < 36; i++)
            {
                rig = other.transform.parent.GetChild(i).gameObject.AddComponent<Rigidbody>();
                // Points from the ball to the piece; normalising keeps the impulse at 15 for every
                // piece, near or far.
                Vector3 forceDirection = (Sphere.transform.position - other.transform.parent.GetChild(i).position) * -1;
                forceDirection = forceDirection.normalized;
                other.transform.parent.GetChild(i).gameObject.GetComponent<Collider>().enabled = false;
                rig.AddForce(forceDirection * 15f, ForceMode.Impulse);
                // Each pass starts its own timer, and all of them hide the same parent ring one
                // scaled second later.
                StartCoroutine(Wait(other));
            }
        }
        catch (NullReferenceException)
        {
            return;
        }




    }

    IEnumerator Wait(Collider other)
    {
        yield return new WaitForSeconds(1);
        other.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ten scaled seconds, five real ones at timeScale 2.
    /// </summary>
    IEnumerator StartBaoZou()
    {
        yield return new WaitForSeconds(10);
        baozou = false;
    }
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // Subtracts this frame's horizontal mouse delta from the Y angle and zeroes X and Z,
            // so a drag turns the cylinder against the mouse.
            Cylinder.transform.localEulerAngles = new Vector3(0, Cylinder.transform.localEulerAngles.y - Input.GetAxis("Mouse X"), 0);
            _currentScale.transform.localEulerAngles = new Vector3(0, stage.transform.localEulerAngles.y - Input.GetAxis("Mouse X"), 0);
        }
        // Only while the score is exactly 30, or a press begun then is held: a press of up to 0.2
        // seconds lets the ball fall straight through rings, a longer hold turns collision back on.
        if (score==30 || isPlay)
        {
            baozou = true;
            if (Input.GetMouseButtonDown(0))
            {
                // Timing starts from the press, not from reaching score 30.
                isPlay = true;
            }
            if (isPlay)
            {
                _dateTime += Time.deltaTime;
                if (_dateTime <= 0.2f)
                {
                    // Making the ball a trigger with a fixed fall of 5 per second lets it pass
                    // through solid segments.
                    this.transform.GetComponent<Collider>().isTrigger = true;
                    _rigidbody.velocity = new Vector3(0, -5, 0);
                    if (Input.GetMouseButtonUp(0))
                    {
                        Debug.Log("点击" + _dateTime);
                        isPlay = false;
                        _dateTime = 0;
                    }

                }
                else
                {
                    this.transform.GetComponent<Collider>().isTrigger = false;
                    if (Input.GetMouseButtonUp(0))
                    {
                        isPlay = false;
                        Debug.Log("长按" + _dateTime);
                        _dateTime = 0;
                        this.transform.GetComponent<Collider>().isTrigger = false;
                    }
                }

                // Catches a release whichever branch ran, so the next press starts timing from
                // zero.
                if (Input.GetMouseButtonUp(0))
                {
                    isPlay = false;
                    _dateTime = 0;
                    this.transform.GetComponent<Collider>().isTrigger = false;
                }

            }

        }
        //手机触摸
        if (Input.touchCount > 0)
        {
            // Turns only the Cylinder, by 0.6 degrees per pixel of horizontal finger movement.
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                    Debug.Log(Input.GetTouch(0).deltaPosition+"======");
                    Vector2 deltapos = Input.GetTouch(0).deltaPosition * 0.6f;
                    Cylinder.transform.Rotate(0f, deltapos.x, 0f);

            }
        }






        // currentTorus stays null until the first collision, so until then the early return skips
        // both ring creation and the camera move.
        try
        {
            // Each frame closes a fraction deltaTime*2 of the gap to 3 above the ring: at 60 fps
            // with timeScale 2 that is about 0.067, roughly 7%.
            presentPos = Vector3.Lerp(mainCamera.transform.position,
            new Vector3(mainCamera.transform.position.x, currentTorus.transform.position.y + 3, mainCamera.transform.position.z),
           Time.deltaTime * 2);
        }
        catch (NullReferenceException)
        {
            return;
        }

        // After Start, index2 is 1 and pos is the sixth ring; passing it creates three more, and
        // pos moves to the second of them, when index2 reaches 3.
        if (transform.position.y < pos.y)
        {
            CreatBox();
            CreatBox();
            CreatBox();
        }


        mainCamera.transform.position = presentPos;
        // dangqian is the ring whose trigger the ball touched last.
        if (dangqian != null)
        {
            if (transform.position.y < dangqian.transform.position.y + 0.8)
            {

                shengcheng = true;
            }

        }
    }

    /// <summary>
    /// Two scaled seconds, one real second at timeScale 2.
    /// </summary>
    IEnumerator XiaoShi()
    {
        yield return new WaitForSeconds(2f);
        dangqian.SetActive(false);
    }
    /// <summary>
    /// 生成圆盘
    /// </summary>
    private void CreatBox()
    {
        // Picks a segment from 10 to 29 and the next one (up to 30) to colour blue.
        int blue = UnityEngine.Random.Range(10, 30);

        index2++;
        //生成一个圆盘 放到圆柱体下 y轴比上一个圆盘低3 随机旋转
        stage = Instantiate(Scale, _currentScale.transform.position + new Vector3(0, -3, 0), Quaternion.identity, Cylinder.transform);
        stage.transform.Rotate(new Vector3(0,UnityEngine.Random.Range(0,360),0));
        kong = stage;
        quanQueue.Enqueue(stage);
        // Records the first and third ring of each group; resetting at 3 starts the next group.
        if (index2 == 1)
        {
            pos2 = stage.transform.position;
        }
        if (index2 == 3)
        {
            pos = stage.transform.position;
            index2 = 0;
        }
        // Hides 9 children from gapStart onward as the gap, so gapStart up to 9 reaches child 17;
        // a gap can overlap the blue pair.
        for (int index = 0; index < 9; index++)
        {
            stage.transform.GetChild(gapStart + index).GetComponent<MeshCollider>().convex = true;         //设置为凸型
            stage.transform.GetChild(gapStart + index).GetComponent<MeshCollider>().isTrigger = true;         //设置为触发器
            stage.transform.GetChild(gapStart + index).GetComponent<MeshRenderer>().enabled = false;

            // The blue colour is what OnCollisionEnter checks to end a run.
            stage.transform.GetChild(blue).GetComponent<MeshRenderer>().material.color = Color.blue;
            stage.transform.GetChild(blue + 1).GetComponent<MeshRenderer>().material.color = Color.blue;

        }

        // Moves the reference down so the next ring goes 3 below this one.
        _currentScale = stage;
    }

    private void GameOver()
    {
        SceneManager.LoadScene("Game");
    }
    /// <summary>
    /// One scaled second, half a real second at timeScale 2.
    /// </summary>
    IEnumerator WaitWudi()
    {
        yield return new WaitForSeconds(1);
        Sphere.transform.GetComponent<Collider>().isTrigger = false;
    }
    private void OnCollisionEnter(Collision collision)
    {

        if (!collisionAudio.isPlaying)
        {
            collisionAudio.Play();
        }

        // After a fall of over 2 scaled seconds between hits, say 2.5, the ball's collider turns
        // into a trigger for one scaled second, so the blue check below returns early instead of
        // ending the run.
        if (Time.time-tim>2)
        {
            Sphere.transform.GetComponent<Collider>().isTrigger = true;
            Debug.Log(Time.time - tim + "======");
            StartCoroutine(WaitWudi());
        }
        // Reset on every hit, so only the gap between consecutive hits counts.
        tim = Time.time;


        if ( collision.transform.GetComponent<MeshRenderer>().material.color == Color.blue)
        {

            if (Sphere.transform.GetComponent<Collider>().isTrigger)
            {
                return;
            }

            // Pausing with timeScale 0 also freezes the scaled-time coroutines until a revive sets
            // it back to 2.
            Die_pos = transform.position;

            Panel.SetActive(true);
            Time.timeScale = 0;
        }


        // Even a fatal blue hit continues here, so the camera target and star effect still update.
        currentTorus = collision.transform.parent.gameObject;
        //生成小星星特效
        iiimage = Instantiate(iiimage, new Vector3(-0.07099999f, collision.transform.position.y+0.4f, -0.281f), Quaternion.identity, currentTorus.transform);
        iiimage.transform.Rotate(new Vector3(-90, 0, -42));
        texiao_Image.Enqueue(iiimage);

        // Only one push per contact; a disabled collider sends the ball down at 5 instead.
        if (canBounce)
        {
            if (collision.transform.GetComponent<Collider>().enabled)
            {
                Adforce();
            }
            else
            {
                _rigidbody.velocity = new Vector3(0, -5, 0);
            }
        }
    }
    private void OnCollisionExit(Collision collision)
    {
        canBounce = true;
    }
    /// <summary>
    /// Runs every physics step while overlapping, on top of OnTriggerEnter.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        sankai(other);
        xiaochu(other);
    }
    private void OnTriggerEnter(Collider other)
    {
        sankai(other);
        xiaochu(other);
        // Set after xiaochu so the text shows the score including this ring.
        TotalScoreText.text = score.ToString();

    }

    private void xiaochu(Collider other)
    {
        // Retagging to "Null" means each ring scores once and adds only one new ring, however
        // often its triggers fire.
        if (other.transform.parent.tag == "Quan")
        {
            score++;
            CreatBox();
            other.transform.parent.tag = "Null";
        }

        dangqian = other.transform.parent.gameObject;

    }
}
