/*
 * Plays a timed sequence of sounds at 0, 0.1, 0.9 and 2 seconds, then streams in the title scene
 * after 4 seconds.
 */
using UnityEngine;

public class MS_Logo : MgrScene
{
    void Start()
    {
        App.MgrAudio.Play("cartoon_appear_whoosh_1");
		
		App.MgrTool.YieldMethod(0.1f, delegate {
			App.MgrAudio.Play("truck_select");
		});
		
        App.MgrTool.YieldMethod(0.9f, delegate
        {
            App.MgrAudio.Play("car_jump");
        });

        App.MgrTool.YieldMethod(2, delegate
        {
            App.MgrAudio.Play("truck_off");
        });

        App.MgrTool.YieldMethod(4, delegate
        {
            App.MgrLevel.Load("title", 0, LoadType.StreamAsync);
        });
    }

    /// <summary>
    /// Loads the title scene at once and disables the collider, so a second click cannot start
    /// another load.
    /// </summary>
    private void OnClick()
    {
		App.MgrLevel.Load("title", 0, LoadType.StreamAsync);

        GetComponent<Collider2D>().enabled = false;
    }
}
