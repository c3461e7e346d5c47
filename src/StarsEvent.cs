/*
 * Makes a star object flash, get pushed sideways, or both, each time App.MgrTool.RandomMethod
 * calls back with arguments 10 and 10. The first two events run regardless. Later ones run only
 * while the renderer is visible; otherwise the flashing tween is turned off.
 */
using System;
using UnityEngine;


public class StarsEvent : MonoBehaviour
{

    public enum Type
    {

        Flashing,
        Shaking,
        FlashingAndShaking

    }
    public Type _Type= Type.FlashingAndShaking;

    public TweenAlpha _StarsTA;

    public float _AddForce = 1000f;
    private int m_EventCount = 0;

	// Use this for initialization
	void Start () {

        App.MgrTool.RandomMethod(gameObject, delegate () {

            // Example: after two events m_EventCount is 2, so from then on an off-screen star
            // stops flashing instead of moving.
            if (gameObject.GetComponent<Renderer>().isVisible == true || m_EventCount < 2)
            {
                m_EventCount++;
                Event();
            }
            else
            {
                if (_StarsTA)
                    _StarsTA.enabled = false;

            }

        },10,10);


        

    }

    void Event()
    {
        switch (_Type)
        {
            case Type.FlashingAndShaking:

                if(_StarsTA)
                    _StarsTA.enabled = true;
                int randD = App.MgrTool.RandomExcept(-1,2,0);
                // The sign of randD picks left or right, and its size scales _AddForce, 1000 by
                // default.
                gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.right * randD * _AddForce);


                break;
            case Type.Flashing:
                if (_StarsTA)                
                    _StarsTA.enabled = true;
                
                break;
            case Type.Shaking:
                int randD2 = App.MgrTool.RandomExcept(-1, 2, 0);
                gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.right *randD2 * _AddForce);

                break;
        }


    }
}
