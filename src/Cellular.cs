/*
 * Runs a bee-hive hazard. When the bus enters its trigger, the hive is knocked away from the bus,
 * eight bees are spawned one by one and sent after the bus body, the riders are startled, and the
 * bus is asked to recheck its state. The hive registers itself on the bus as m_Cellular and turns
 * its collider off. IE_BackCellular, which is public, recalls the bees, destroys them and
 * re-enables the collider. A looping buzz plays while the hive is visible, and m_isLoop decides
 * whether leaving view stops it.
 */
using UnityEngine;
using System.Collections;

public class Cellular : MonoBehaviour {
	
	public Transform _Parent;
	public Transform _BeesInitTr;
	public Bees[] _Beess;
	public int _AddForce = 100;
	public GameObject _Bees;
	public int _DeltaTime01 = 5;
	public int _DeltaTime02 = 4;
	private Bees[] m_Bees;
	private Bus m_Bus;
	private Collider2D m_Collider;
	private bool m_isLoop;
	
	private void Start () 
	{
		m_Collider = transform.GetComponent<Collider2D>();
		
		Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (go , other) =>
		{
			if(other.CompareTag("Bus"))
			{
				m_Bus = other.GetComponent<Bus>();
				m_Bus.m_Cellular = this ;
				
				float offsetX = m_Bus.transform.position.x - transform.position.x ;
				
				// A negative offset means the bus is to the left, so the hive is pushed right,
				// away from it; otherwise it is pushed left.
				if(offsetX < 0)
				{
					gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.right * _AddForce);
				}
				else
				{
					gameObject.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * _AddForce);
				}
				
				StartCoroutine(IE_InstanceBees());

				for (int i = 0; i < m_Bus._Seats.Length; i++) {
					if(m_Bus._Seats[i]._DinoID != -1)
					{
						m_Bus._Seats[i]._Dino._DinoState = Dino.DinoState.Suprise;
					}
				}

				App.MgrTool.YieldMethod(2f , () => {
					m_Bus.CheckBusState();
				});
				
				// Disabled so the bus cannot trigger a second swarm until IE_BackCellular
				// re-enables it.
				m_Collider.enabled = false;
			}
		};
		
		VisibleEvent.Get(gameObject).Event_BecameInvisible += () => 
		{
			if(App.MgrAudio.IsPlaying("bee_buzzing_loop") && m_isLoop)
			{
				App.MgrAudio.DestroyAudio("bee_buzzing_loop" , 0 , false);	
				m_isLoop = false;
			}
		};
		
		VisibleEvent.Get(gameObject).Event_BecameVisible += () => 
		{
			App.MgrAudio.Play("bee_buzzing_loop" , true , 1 , 1);
		};
	}
	
	IEnumerator IE_InstanceBees()
	{
		for (int i = 0; i < _Beess.Length; i++)
		{
			_Beess[i]._State = Bees.State.None;
			_Beess[i]._Reaportime = 0.6f;
			_Beess[i]._State = Bees.State.Idle;
			
		}
		m_Bees = null;
		// The array always holds eight bees. IE_BackCellular walks this array, so it must run
		// after this coroutine has created it.
		m_Bees = new Bees[8];
	
		for (int i = 0; i < 8; i++) 
		{
			yield return new WaitForSeconds(0.1f);
			
			GameObject go = Instantiate(_Bees);
			Bees bee = go.GetComponent<Bees>();
			
			m_Bees[i] = bee;
			
			App.MgrAudio.MultPlay("bee_buzzing_go_away" , 1 , 1);
			go.transform.parent = _Parent;
			
			go.transform.position = _BeesInitTr.position;

			// Int Range excludes the max, giving offsets of -2 to 2 units and a scale of 0.5 to
			// 0.9.
			int xDir = Random.Range(-2 , 3);
			int yDir = Random.Range(-2 , 3);
			int scale = Random.Range(5 , 10);
			
			Vector3 targetPos = new Vector3(_BeesInitTr.position.x + xDir , _BeesInitTr.position.y + yDir , _BeesInitTr.position.z);
			
			// Bees heading left keep a positive x scale; all others are mirrored.
			if(xDir < 0)
			{
				go.transform.localScale = new Vector3(1 , 1 , 1) * scale * 0.1f;
				TweenPosition.Begin(go , 0.5f , targetPos , true);
			}
			else
			{
				go.transform.localScale = new Vector3(-1 , 1 , 1) * scale * 0.1f;
				TweenPosition.Begin(go , 0.5f , targetPos , true);
			}
			
			// Called once per bee, so eight horn coroutines start, 0.1 s apart.
			BeesFly(bee);
		}
	}
	
	void BeesFly(Bees bee)
	{
		 App.MgrTool.YieldMethod(0.8f , () =>
		 {
			// Offsets around the bus body come out as -2 to 2 in x and -1 to 1.5 in y, in steps of
			// 0.5.
			float x = Random.Range(-4 , 5)* 0.5f;
			float y = Random.Range(-2 , 4) * 0.5f;
			
			bee._Cellular = this ;
			
			bee._Offest = new Vector3(x , y , 0);
			bee._Target = m_Bus._Body ;			
			bee._State = Bees.State.Fly;	
		 });
		
		StartCoroutine(IE_Horn());
	}
		
	IEnumerator IE_Horn()
	{
		yield return new WaitForSeconds(_DeltaTime01);	
		m_Bus.ShowHorn();	
		
		yield return new WaitForSeconds(_DeltaTime02);
		
		// If isOnClickHorn is still unset at this point, the press handler is removed and the horn
		// is sounded on the player's behalf.
		if(!m_Bus.isOnClickHorn)
		{
			UIEventListener.Get(m_Bus.gameObject).onPress = null;
			m_Bus.isOnClickHorn = true ;
			m_Bus.OnClickHorn();
		}
	}
	
	public IEnumerator IE_BackCellular()
	{	
		for (int i = 0; i < m_Bees.Length; i++)
		{
			float time = Random.Range(0 , 0.2f);
			yield return new WaitForSeconds(time);
			if(m_Bees[i].gameObject)
			{
				App.MgrAudio.MultPlay("bee_buzzing_go_away" , 1 , 1);
				m_Bees[i].BackCellular(_BeesInitTr.position);
				m_Bees[i]._State = Bees.State.None ;
			}
		}
		
		yield return new WaitForSeconds(3);
		
		// Stops the buzz now if it is playing and the hive is off screen. Otherwise m_isLoop is
		// set, so the BecameInvisible handler stops it later.
		if(App.MgrAudio.IsPlaying("bee_buzzing_loop") && !GetComponent<Renderer>().isVisible)
		{
			App.MgrAudio.DestroyAudio("bee_buzzing_loop" , 0 , false);
			m_isLoop = false;
		}
		else
		{
			m_isLoop = true;
		}
		
		for (int i = 0; i < m_Bees.Length; i++) {
			if(m_Bees[i] != null)
			{
				Destroy(m_Bees[i].gameObject);	
			}
		}
		
		m_Collider.enabled = true ;
		
		for (int i = 0; i < _Beess.Length; i++)
		{
			_Beess[i]._State = Bees.State.None;
			_Beess[i]._Reaportime = 2;
			_Beess[i]._randomTime = 0 ;
			_Beess[i]._State = Bees.State.Idle;
			
			// Random.Range(0, 3) gives 0, 1 or 2, so the bees restart 0 to 0.2 s apart.
			float rand = Random.Range(0 , 3) * 0.1f;
			yield return new WaitForSeconds(rand);
		}
		
	}
}
