using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FlowTests
{
    [Fact]
    public void LogoPlaysItsFourSoundsOnTimeThenLoadsTitle()
    {
        Play.Scene("logo");
        Engine.Run(3.9f);
        float start = Play.When("cartoon_appear_whoosh_1");
        Assert.Equal(0.1f, Play.When("truck_select") - start, 2);
        Assert.Equal(0.9f, Play.When("car_jump") - start, 2);
        Assert.Equal(2f, Play.When("truck_off") - start, 2);
        Assert.Equal("logo", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("title", SceneManager.GetActiveScene().name);
    }
}
