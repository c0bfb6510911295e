/*
 * Checks the game manager's command queue with bare timed commands: enqueueing keeps them sorted
 * by time left, an update drops any whose timer is null and moves a finished resettable one into
 * the pending list with its timer rearmed, and a transfer merges the pending ones back in order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CommandQueueTests
{
	static TimedCommand Command(float seconds, bool reset = false)
	{
		TimedCommand command = new TimedCommand();
		command.timer = new CountdownTimer(seconds);
		command.reset = reset;
		return command;
	}

	[Fact]
	public void QueueKeepsTimeLeftOrderRearmsIntoPendingAndDropsCancelled()
	{
		Runtime.Reset();
		GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
		gm.queuedCommands = new List<TimedCommand>();
		gm.pendingCommands = new List<TimedCommand>();

		TimedCommand five = Command(5), one = Command(1, true), three = Command(3), cancelled = Command(4);
		gm.EnqueueCommand(five);
		gm.EnqueueCommand(one);
		gm.EnqueueCommand(three);
		gm.EnqueueCommand(cancelled);
		Assert.Equal(new[] { one, three, cancelled, five }, gm.queuedCommands);

		cancelled.timer = null;
		// One's single second runs out, so it falls due in this update; because reset is set, it
		// comes back in pending with 1 s again.
		one.timer.AddTime(1);
		gm.UpdateQueuedCommands();
		Assert.Equal(new[] { three, five }, gm.queuedCommands);
		Assert.Equal(new[] { one }, gm.pendingCommands);
		Assert.Equal(1, one.timer.GetRemainingTime());

		// Three, now at 0.5 s left, sorts ahead of the rearmed one at 1 s when pending merges
		// back.
		three.timer.AddTime(2.5f);
		gm.TransferPendingCommands();
		Assert.Equal(new[] { three, one, five }, gm.queuedCommands);
		Assert.Empty(gm.pendingCommands);
	}
}
