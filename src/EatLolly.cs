/*
 * Swaps the lolly sprite each time a seat holding a dino touches it, and puts that seat's dino
 * into its eat state. Each swap also releases one effect object, which is destroyed a second
 * later.
 */
using UnityEngine;


public class EatLolly : MonoBehaviour
{
    public Sprite[] _Lolly;
    public GameObject[] _LollyEfects;
    private SpriteRenderer m_LollySR;
    private int m_EatNum = 0;

    // Use this for initialization
    void Start()
    {
        m_LollySR = GetComponent<SpriteRenderer>();

        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("Seat") == true)
            {
                Platform platform = other.GetComponent<Platform>();
                // Only a seat whose _DinoID is not -1 counts as a bite.
                if (platform._DinoID != -1)
                {
                    m_EatNum++;
                    // With four sprites, bites one to three show sprites 1 to 3 and release
                    // effects 0 to 2. Bite four and later keep the last sprite, so _LollyEfects
                    // needs _Lolly.Length minus one entries.
                    if (m_EatNum < _Lolly.Length)
                    {
                        platform._Dino._DinoState = Dino.DinoState.Eat;
                        m_LollySR.sprite = _Lolly[m_EatNum];
                        // Detaching lets the effect stay where it is while the lolly is shaken.
                        _LollyEfects[m_EatNum - 1].transform.parent = null;
                        _LollyEfects[m_EatNum - 1].SetActive(true);
                        DestoryLollyEffect(_LollyEfects[m_EatNum - 1]);
                        App.MgrTool.TweenShake(gameObject);
                    }
                    else
                    {
                        m_LollySR.sprite = _Lolly[_Lolly.Length-1];
                    }
                }
            }
        };
    }

    void DestoryLollyEffect(GameObject go)
    {
        App.MgrTool.YieldMethod(1, delegate()
        {
            Destroy(go);
        });
    }



}
