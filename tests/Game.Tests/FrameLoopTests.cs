/*
 * Checks that delayEnable turns its targets on only after its frame delay: with a delay of 2 the
 * target stays off through two frames and is on after the third.
 */
using UnityEngine;
using Xunit;

public class FrameLoopTests
{
	[Fact]
	public void DelayEnableStartsItsCoroutineAndEnablesAfterTheGivenFrames()
	{
		StandIn.Reset();
		var target = new GameObject("door");
		target.SetActive(false);
		var host = new GameObject("host").AddComponent<delayEnable>();
		host.toEnableOnStart = new[] { target };
		host.framesToDelay = 2;

		StandIn.Frame();
		StandIn.Frame();
		Assert.False(target.activeSelf);
		StandIn.Frame();
		Assert.True(target.activeSelf);
		Assert.Empty(StandIn.errors);
	}
}
