/*
 * Drives a bee sprite that hovers back and forth, flies after a target, or returns to a point and
 * is destroyed. The _State setter starts or cancels the repeating IdleFly call, so idle hovering
 * runs only while the state is Idle. Update calls Fly every frame, which steers toward the target
 * while in the Fly state. On arrival, Fly parents the bee to the target and switches it to Idle.
 * BackCellular is a separate exit path that tweens the bee to a point and then destroys it.
 */
using UnityEngine;

public class Bees : MonoBehaviour
{
    public enum State
    {
        None,
        Fly,
        Idle
    }

    private State m_State;

    public State _State
    {
        get
        {
            return m_State;
        }
        set
        {
            // Assigning the current state again does nothing, so repeated Idle assignments cannot
            // stack several IdleFly repeats.
            if(value != m_State)
            {
                switch(value)
                {
                    case State.None:
                        CancelInvoke("IdleFly");
                        break;
                    case State.Idle:
                        // The first call comes after _randomTime seconds and then every
                        // _Reaportime seconds; both values are read at the moment the state
                        // changes.
                        InvokeRepeating("IdleFly", _randomTime, _Reaportime);
                        break;
                    case State.Fly:
                        CancelInvoke("IdleFly");
                        break;
                }

                m_State = value;
            }
        }
    }

    public Cellular _Cellular;

    public Vector3 _Offest = Vector3.zero;

    public int _Speed = 2;

    public GameObject _Target;

    public float _Reaportime = 2;

    public float _randomTime;

    public bool _isIdle;

    private float scaleRate;

    private Transform m_Transform;

    private SpriteRenderer m_SR;

    void Start()
    {
        m_Transform = transform;

       m_SR = GetComponent<SpriteRenderer>();

        if(_isIdle)
        {
            // 0.5 to 0.9 of scalerate
            scaleRate = Random.Range(5, 10) * 0.1f;
            
			m_SR.sortingOrder = 150;
			
            m_Transform.localScale = new Vector3(scaleRate, scaleRate, scaleRate);
            
			_State = State.Idle;
        }
    }
	
	private int m_StepX = 2;

    void IdleFly()
    {
        // Hovering is skipped while the bee is off screen, so no tween is started there.
        if (!gameObject.GetComponent<Renderer>().isVisible) return;

        // The step alternates sign on each call, moving 2 units one way and then back. The x scale
        // is rebuilt from y, so its sign follows the step whatever its previous sign was.
        m_StepX = -m_StepX;

        if (m_StepX < 0)
        {
            m_Transform.localScale = new Vector3(m_Transform.localScale.y, m_Transform.localScale.y, m_Transform.localScale.z);
        }
        else if (m_StepX > 0)
        {
            m_Transform.localScale = new Vector3(-m_Transform.localScale.y, m_Transform.localScale.y, m_Transform.localScale.z);
        }

        // Calulate target pos
        Vector3 targetPos = new Vector3(m_Transform.transform.localPosition.x + m_StepX, m_Transform.transform.localPosition.y, 0);

        TweenPosition.Begin(gameObject, _Reaportime, targetPos, false);
    }
	
	Vector3 m_TargetPos = Vector3.zero;

    void Update()
    {
        Fly();
    }

    void Fly()
    {
        if (_State == State.Fly)
        {
            if (_Target)
            {
                scaleRate = m_Transform.localScale.y;

                m_Transform.localScale = new Vector3(-scaleRate, scaleRate, scaleRate);
				
				m_TargetPos = _Target.transform.position + _Offest;
				
                Vector3 dir = m_TargetPos - m_Transform.position;

                // Movement is _Speed * 8 units per second; with the default speed of 2 that is 16.
                m_Transform.Translate(dir.normalized * _Speed * 8 * Time.deltaTime);

                float dis = Vector3.Distance(m_TargetPos, m_Transform.position);

                if (Mathf.Abs(dis) < 0.5f)
                {
                    // These values are set before the state change because the setter reads them
                    // when it starts InvokeRepeating.
                    _Reaportime = 1;
                    
					_randomTime = 0;
                    
					_State = State.Idle;
                    
					m_Transform.parent = _Target.transform;
                }
            }
        }
    }

    public void BackCellular(Vector3 pos)
    {
        // Time is distance divided by the same _Speed * 8 rate. For a point 8 units away at speed
        // 2 it is 0.5 s, so the sorting order drops at 0.25 s and the object is destroyed when the
        // tween ends.
        float time = Vector3.Distance(pos, m_Transform.position) / (_Speed * 8f);

        if (pos.x - m_Transform.position.x < 0)
        {
            m_Transform.localScale = new Vector3(m_Transform.localScale.y, m_Transform.localScale.y, m_Transform.localScale.y);
        }
        else
        {
            m_Transform.localScale = new Vector3(-m_Transform.localScale.y, m_Transform.localScale.y, m_Transform.localScale.y);
        }

        m_Transform.parent = _Cellular._Parent;
		
        App.MgrTool.YieldMethod(time * 0.5f, delegate
        {
            m_SR.sortingOrder = 100;
        });

        TweenPosition.Begin(gameObject, time, pos, true);

        Destroy(gameObject, time);
    }
}
