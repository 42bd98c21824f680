using System.Collections.Generic;
using UAnimation;
using UnityEngine;
using Xunit;

public class TweenTests : EngineTest
{
    [Fact]
    public void CodeTweenMovesToTargetAndCompletesOnce()
    {
        var go = new GameObject("mover");
        int completed = 0;
        var tween = Tween.Make(go).MoveTo(new Vector3(10, 0, 0)).Duration(1f).Go(() => completed++);
        Run(0.5f);
        Assert.InRange(go.transform.localPosition.x, 4.5f, 5.5f);
        Run(0.6f);
        Assert.Equal(new Vector3(10, 0, 0), go.transform.localPosition);
        Assert.Equal(1, completed);
        Assert.True(tween.destroyed);
        Assert.Equal(0, go.GetComponent<TweenRunner>().tweenCount);
    }
}
