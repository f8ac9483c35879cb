/*
 * Checks each kind of TaskRunner task in one run of frames, recording in a shared list the order
 * in which queued work runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TaskRunnerTests : EngineTest
{
    [Fact]
    public void Runs_async_sync_timed_and_throttled_tasks_and_goes_on_after_an_exception()
    {
        var go = new GameObject("system");
        go.AddComponent<CorutineManager>();
        var runner = go.AddComponent<TaskRunner>();
        var done = new List<string>();

        // The throwing task is logged as an error and the tasks queued after it still run.
        runner.AsyncTask(() => throw new InvalidOperationException("boom"));
        runner.AsyncTask(() => done.Add("async"));
        runner.AsyncTask(() => done.Add("timed"), Time.time + 1f);
        runner.ThrottleFirstTask(() => done.Add("first"), 0.5f, 7);
        // The same key 7 within 0.5 seconds, so only the first of the two runs.
        runner.ThrottleFirstTask(() => done.Add("first again"), 0.5f, 7);
        // Runs once its 0.5 second window ends, before the timed task due at one second.
        runner.ThrottleLastTask(() => done.Add("last"), 0.5f, 8);
        runner.StartCoroutine(Sync(runner, done));
        Engine.Step();
        // After one frame only the plain async task and the first throttled one have run; the sync
        // work yields a frame first.
        Assert.Equal(new[] { "async", "first" }, done);
        Assert.Contains("[error] boom", Output);

        Engine.Run(1.1f);
        Assert.Equal(new[] { "async", "first", "sync", "after sync", "last", "timed" }, done);
    }

    static IEnumerator Sync(TaskRunner runner, List<string> done)
    {
        yield return runner.SyncTask(Work(done));
        done.Add("after sync");
    }

    static IEnumerator Work(List<string> done)
    {
        yield return null;
        done.Add("sync");
    }
}
