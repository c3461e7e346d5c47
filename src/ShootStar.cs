/*
 * Runs one pooled shooting star. Hitting the bus hides its sprite, trail and collider, freezes its
 * body, makes the dinos react and spawns a short particle burst. Hitting a ShootStarStop object
 * hides it the same way without the burst. In both cases m_isRestore turns true 0.4 s later;
 * MeteorShower reads that flag to reuse the star through Restore.
 */
using UnityEngine;

public class ShootStar : MonoBehaviour
{
    public GameObject _Trail;
    public GameObject _ShootStarPs;
    Collider2D m_Collider2D;
    SpriteRenderer m_Spriter;
    TrailRenderer m_TrailRenderer;
    Transform m_Transform;
    public bool m_isRestore;

    Bus m_Bus;
    private void Start()
    {
        // Init must run first because the trigger handler uses the components it caches.
        Init();

        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (go, other) =>
         {

             if (other.CompareTag("Bus"))
             {
                 m_Bus = (App.MgrScene as Mgr_Exp)._Bus;
                 _Trail.SetActive(false);
                 m_Spriter.enabled = false;
                 m_Collider2D.enabled = false;
                 // Kinematic stops gravity and forces from moving the hidden star until Restore
                 // makes it dynamic again.
                 m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;
                 m_Bus.RandomPlayDinoState(true);

                 // Because the flag is set after 0.4 s, a star hidden within the last 0.4 s is not
                 // yet offered for reuse.
                 App.MgrTool.YieldMethod(0.4f, () =>
                 {
                     m_isRestore = true;
                 });

                 //炸裂效果
                 InitExplosionEffect();
             }
             if (other.CompareTag("ShootStarStop"))
             {
                 _Trail.SetActive(false);
                 m_Spriter.enabled = false;
                 m_Collider2D.enabled = false;
                 m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;

                 App.MgrTool.YieldMethod(0.4f, () =>
                 {
                     m_isRestore = true;
                 });
             }
         };

        VisibleEvent.Get(gameObject).Event_BecameVisible += () =>
        {
            App.MgrAudio.MultPlay("whoosh-slide-swing-sweep");
        };
    }

    void Init()
    {
        m_Transform = transform;
        m_Spriter = GetComponent<SpriteRenderer>();
        m_TrailRenderer = _Trail.GetComponent<TrailRenderer>();
        m_Collider2D = GetComponent<Collider2D>();
        // Sorting order 500 draws the trail above sprites with lower orders.
        m_TrailRenderer.sortingOrder = 500;
    }
    void InitExplosionEffect()
    {
        App.MgrAudio.RandomPlay(new string[] { "magic-hit-3", "magic-hit-2", "magic-hit-1" });
        GameObject goPar = Instantiate(_ShootStarPs);
        goPar.transform.position = m_Transform.position;
        // The particle object is removed 0.5 s after it spawns.
        Destroy(goPar, 0.5f);
    }


    /// <summary>
    /// Clearing the flag first means MeteorShower won't pick this star again until it is hidden
    /// once more. MeteorShower sets the position and impulse after this call.
    /// </summary>
    public void Restore()
    {
        m_isRestore = false;
        m_Spriter.enabled = true;
        m_Collider2D.enabled = true;
        m_Transform.GetComponent<Rigidbody2D>().isKinematic = false;
        _Trail.SetActive(true);
    }

}
