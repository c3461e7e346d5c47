/*
 * Holds data carried between scenes: the chosen bus prefab and its BusData, a body texture, an
 * incline value and an HWMessage. HWUserName also saves the name under the PlayerPrefs key
 * HWUserName.
 */
using UnityEngine;

//BusData
[System.Serializable]
public class BusData
{
    /// <summary>
    /// Mgr_Exp uses this as an index into its per-bus view offset and start position arrays.
    /// </summary>
    public int _ID;

    public string _BodyName;

    public string _IconName;

    public BusData() { }

    public BusData(int id)
    {
        _ID = id;
    }
}

public class MgrData : MonoBehaviour {

    public HWMessage _HWMessage = new HWMessage();

    public Object _BusPre;

    public Texture2D _BusBodyTex;

    public BusData _Bus = new BusData();

    public float _Incline;

    public void HWSignIn(string signin)
    {
        _HWMessage.SignIn = signin;
    }

    public void HWUserName(string userName)
    {
        PlayerPrefs.SetString("HWUserName", userName);
        _HWMessage.UserName = userName;
    }
}
