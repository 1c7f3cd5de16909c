/*
 * Base class for code-driven UI panels that track Visible, Loaded and a finer State. Show and Hide
 * either switch at once or run a coroutine that slides the panel vertically between OFFSET_Y and
 * zero. The slide is wrapped by BeginShow/EndShow or BeginHide/EndHide so subclasses can hook each
 * phase. Awake must run first, since it caches the transform the slides move.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 코드 기반의 패널제어 구조.
/// 패널의 stage를 Visible, Loaded로 두가지 bool 로만 관리
/// </summary>
public abstract class BasePanel : MonoBehaviour{

    public enum eState
    {
        Awake,
        Start,
        Init,
        Showing,
        Show,
        Hiding,
        Hide
    }

    /// <summary>
    /// Off-screen vertical position used as the hidden end of the slide, and the slide length in
    /// seconds.
    /// </summary>
    protected const float OFFSET_Y = -1500.0f;
    protected const float DURATION = 0.2f;

    protected Transform tm;
    protected string title = "Title";

    public bool hideOnStart = true;

    /// <summary>
    /// 패널이 보이는 상태인지 여부
    /// </summary>
    public bool Visible { get; protected set; }

    /// <summary>
    /// 패널의 로딩이 완료됐는지 여부
    /// </summary>
    public bool Loaded { get; protected set; }

    public string Title
    {
        get
        {
            return title;
        }
    }

    public eState State { get; protected set; }

    protected virtual void Awake()
    {
        tm = transform;
        Loaded = false;
        State = eState.Awake;
    }

    protected virtual void Start()
    {
        // 모든 패널을 가로 중앙에 위치시킨다.
        Vector3 pos = tm.localPosition;
        pos.x = 0f;
        tm.localPosition = pos;

        // The object is deactivated here, but State still ends as Start, not Hide.
        if (hideOnStart)
        {
            // Start 후에 숨김. 디자인 제어를 위한 선택사항.
            Visible = false;
            gameObject.SetActive(false);
        }

        State = eState.Start;
    }

    protected virtual void Update()
    {
    }

    protected virtual void Init()
    {
        State = eState.Init;
    }

    public virtual void Show()
    {
        Show(false);
    }

    /// <summary>
    /// An immediate show jumps straight to State Show without passing through Showing.
    /// </summary>
    public void Show(bool immediately)
    {
        if (immediately)
        {
            Visible = true;
            State = eState.Show;
            gameObject.SetActive(true);
        }
        else
        {
            // BeginShow must activate the object first, because Unity cannot start a coroutine on
            // an inactive GameObject.
            BeginShow();
            StartCoroutine(AnimShow());
        }
    }

    protected virtual void BeginShow()
    {
        Visible = true;
        State = eState.Showing;
        gameObject.SetActive(true);
    }

    protected virtual void EndShow()
    {
        State = eState.Show;
    }

    /// <summary>
    /// Eases out along a quarter sine wave, one step per fixed update. With fixedDeltaTime 0.02,
    /// the first step gives t = sin(0.1·π/2) ≈ 0.156, so y ≈ -1500 + 0.156·1500 ≈ -1265.
    /// </summary>
    protected virtual IEnumerator AnimShow()
    {
        Vector3 pos = tm.localPosition;
        pos.y = OFFSET_Y;
        
        float time = 0f;

        while (time < DURATION)
        {
            tm.localPosition = pos;
            yield return new WaitForFixedUpdate();

            time += Time.fixedDeltaTime;
            pos.y = Mathf.Lerp(OFFSET_Y, 0f, Mathf.Sin(time / DURATION * Mathf.PI * 0.5f));
        }
        // Snaps to the exact end position, since the loop's last step can stop short of or pass
        // DURATION.
        pos.y = 0;
        tm.localPosition = pos;
        EndShow();
    }

    public virtual void Hide()
    {
        Hide(false);
    }

    public virtual void Hide(bool immediately)
    {
        if(immediately)
        {
            Visible = false;
            State = eState.Hide;
            gameObject.SetActive(false);
        }
        else
        {
            BeginHide();
            StartCoroutine(AnimHide());
        }
    }

    protected virtual void BeginHide()
    {
        // Visible stays true until the slide-out finishes in EndHide.
        State = eState.Hiding;
    }

    protected virtual void EndHide()
    {
        Visible = false;
        State = eState.Hide;
        gameObject.SetActive(false);
    }

    protected virtual IEnumerator AnimHide()
    {
        Vector3 pos = tm.localPosition;
        pos.y = 0;
        
        float time = 0f;
        while (time < DURATION)
        {
            tm.localPosition = pos;
            yield return new WaitForFixedUpdate();

            time += Time.fixedDeltaTime;
            pos.y = Mathf.Lerp(0f, OFFSET_Y, Mathf.Sin(time / DURATION * Mathf.PI * 0.5f));
        }
        pos.y = OFFSET_Y;
        tm.localPosition = pos;
        EndHide();
    }
}
