/*
 * Each frame, moves a coin toward _Target at 10 × _Speed units per second. Within 0.5 units, it
 * credits the target's SuctionGoldBall with one coin, refreshes its stars and destroys itself.
 * Until another script sets _Target, the coin stays still.
 */
using UnityEngine;

public class Gold : MonoBehaviour
{

    public Transform _Target;
    public float _Speed = 1;
    // Update is called once per frame
    void Update()
    {
        if (_Target)
        {
             Vector3 dir = _Target.position - transform.position;
             // The step is normalised, so distance doesn't change speed: with _Speed 1 at 60 fps,
             // each frame moves about 10/60 ≈ 0.17 units.
             gameObject.transform.Translate(dir.normalized * Time.deltaTime * 10 * _Speed);
            float distance = Vector3.Distance(_Target.position, transform.position);

            if (distance < 0.5f)
            {

                var goldBall = _Target.GetComponent<SuctionGoldBall>();
                App.MgrAudio.MultPlay("sfx_coinCollect");
                goldBall.GoldNum += 1;
                goldBall.ShowStar();
                goldBall.Flashing();
                transform.parent = _Target;
                _Target = null;
                Destroy(gameObject);
            }
        }
    }
}
