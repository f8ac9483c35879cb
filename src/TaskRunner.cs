/*
 * Runs queued actions and coroutines in order on the main loop, with optional start times and
 * throttling. CorutineManager calls UpdateMe while the component is enabled, and when idle with
 * queued work or a due timed item it starts a run. A run is a chain: NextTask takes one queued
 * item and either parks it in timeTask or runs it, TimeTask drains due timed items, and
 * AutoNextTask continues with the queue or ends the run. Coroutine items resume the chain from
 * their completion callback, so nothing else starts meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GlobalEnum;

public class TaskRunner : MonoSingleton<TaskRunner>, IUpdatable
{
    /// <summary>
    /// Stays set for the whole chain, across frames for coroutine items; only AutoNextTask clears
    /// it.
    /// </summary>
    bool TaskRunning = false;
    private Queue<TaskMsg> taskQ = new Queue<TaskMsg>();
    private List<TaskMsg> timeTask = new List<TaskMsg>();
    /// <summary>
    /// Earliest doAt in timeTask; once the list empties, FirstOrDefault gives 0, which every check
    /// guards with timeTask.Any().
    /// </summary>
    private float NextTaskTime = float.MaxValue;
    /// <summary>
    /// Maps a throttle key to the time before which further calls are dropped; all four throttle
    /// methods share it, so one key shares one window across them.
    /// </summary>
    Dictionary<int, float> ThrottleFirst = new Dictionary<int, float>();
    /// <summary>
    /// Counts queue items continued by AutoNextTask; it is not reset when the queue empties, so it
    /// carries into later runs.
    /// </summary>
    int taskCount;
    void OnEnable()
    {
        CorutineManager.AddUpdatable(this);
    }
    void OnDisable()
    {
        CorutineManager.RemoveUpdatable(this);
    }
    public void UpdateMe()
    {
        if (!TaskRunning)
        {
            if (taskQ.Any() || (timeTask.Any() && Time.time >= NextTaskTime))
            {
                TaskRunning = true;
                NextTask();
            }
        }
    }

    void NextTask()
    {
        if (taskQ.Any())
        {
            var nextTask = taskQ.Dequeue();
            // A not-yet-due item moves to timeTask instead of back into the queue, so it does not
            // block the items behind it.
            if (Time.time < nextTask.doAt)
            {
                timeTask.Add(nextTask);
                if (timeTask.Any())
                {
                    NextTaskTime = timeTask.OrderBy(x => x.doAt).Select(x => x.doAt).FirstOrDefault();
                }
                TimeTask();
            }
            else if (nextTask.todo != null)
            {
                try
                {
                    nextTask.todo.Invoke();
                }
                catch (Exception e)
                {
                    Debug.Log("PROCESS TASK " + nextTask.taskName);
                    Debug.LogError(e.Message);
                }
                if (nextTask.OnFinish != null)
                {
                    try
                    {
                        nextTask.OnFinish.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                    }
                }
                TimeTask();
            }
            else if (nextTask.todoCR != null)
            {
                // The chain continues only inside this callback, after the enumerator ends or
                // throws; OnFinish runs in both cases.
                StartCoroutine(RunThrowingIterator(nextTask.todoCR, ex =>
                {
                    if (ex != null)
                    {
                        Debug.LogError(ex.Message);
                    }
                    if (nextTask.OnFinish != null)
                    {
                        try
                        {
                            nextTask.OnFinish.Invoke();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.Message);
                        }
                    }
                    TimeTask();
                }));
            }
        }
        else
        {
            TimeTask();
        }
    }

    void TimeTask()
    {
        if (timeTask.Any() && Time.time >= NextTaskTime)
        {
            // Takes the first due item in list order, not the earliest; one exists because
            // Time.time has reached NextTaskTime, the smallest doAt.
            var task = timeTask.Where(x => Time.time >= x.doAt).FirstOrDefault();
            if (task.todo != null)
            {
                try
                {
                    task.todo?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
                if (task.OnFinish != null)
                {
                    try
                    {
                        task.OnFinish.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                    }
                }
                // Remove, recompute, then recurse, so every timed item already due runs in this
                // call before the chain returns to the queue.
                timeTask.Remove(task);
                NextTaskTime = timeTask.OrderBy(x => x.doAt).Select(x => x.doAt).FirstOrDefault();
                TimeTask();
            }
            else if (task.todoCR != null)
            {
                StartCoroutine(RunThrowingIterator(task.todoCR, ex =>
                 {
                     if (ex != null)
                     {
                         Debug.LogError(task.taskName);
                         Debug.LogError(ex.Message);
                     }
                     if (task.OnFinish != null)
                     {
                         try
                         {
                             task.OnFinish.Invoke();
                         }
                         catch (Exception e)
                         {
                             Debug.LogError(e.Message);
                         }
                     }
                     timeTask.Remove(task);
                     NextTaskTime = timeTask.OrderBy(x => x.doAt).Select(x => x.doAt).FirstOrDefault();
                     TimeTask();
                 }));
            }
        }
        else
        {
            AutoNextTask();
        }
    }

    void AutoNextTask()
    {
        if (taskQ.Any())
        {
            taskCount++;
            // Example: with ten synchronous items queued and the count at 0, items 1 to 7 run in
            // one UpdateMe and the rest wait for later frames.
            if (taskCount >= 7)
            {
                TaskRunning = false;
                taskCount = 0;
            }
            else
            {
                NextTask();
            }

        }
        else
        {
            TaskRunning = false;
        }
    }

    /// <summary>
    /// The first call for a key opens a window of time seconds and calls inside it are dropped;
    /// with time 2, a call at 10 runs, one at 11 is dropped, one at 12 runs.
    /// </summary>
    public void ThrottleFirstTask(Action todo, float time, int uniqueKey)
    {
        if (!ThrottleFirst.ContainsKey(uniqueKey))
        {
            ThrottleFirst.Add(uniqueKey, 0);
        }
        if (Time.time >= ThrottleFirst[uniqueKey])
        {
            ThrottleFirst[uniqueKey] = Time.time + time;
            AsyncTask(todo);
        }
    }

    public void ThrottleFirstTask(IEnumerator todo, float time, int uniqueKey)
    {
        if (!ThrottleFirst.ContainsKey(uniqueKey))
        {
            ThrottleFirst.Add(uniqueKey, 0);
        }
        if (Time.time >= ThrottleFirst[uniqueKey])
        {
            ThrottleFirst[uniqueKey] = Time.time + time;
            AsyncTask(todo);
        }
    }



    /// <summary>
    /// Same window as ThrottleFirstTask, but the accepted item gets doAt at the window's end: a
    /// call at 10 with time 2 runs at 12.
    /// </summary>
    public void ThrottleLastTask(Action todo, float time, int uniqueKey)
    {
        if (!ThrottleFirst.ContainsKey(uniqueKey))
        {
            ThrottleFirst.Add(uniqueKey, 0);
        }
        if (Time.time >= ThrottleFirst[uniqueKey])
        {
            ThrottleFirst[uniqueKey] = Time.time + time;
            AsyncTask(todo, (Time.time + time));
        }
    }

    public void ThrottleLastTask(IEnumerator todo, float time, int uniqueKey)
    {
        if (!ThrottleFirst.ContainsKey(uniqueKey))
        {
            ThrottleFirst.Add(uniqueKey, 0);
        }
        if (Time.time >= ThrottleFirst[uniqueKey])
        {
            ThrottleFirst[uniqueKey] = Time.time + time;
            AsyncTask(todo, (Time.time + time));
        }
    }

    public void AsyncTask(Action todo, float? doAt = null, string taskName = "")
    {
        if (!doAt.HasValue)
        {
            doAt = Time.time;
        }
        taskQ.Enqueue(new TaskMsg()
        {
            doAt = doAt.Value,
            todo = todo,
            taskName = taskName,
        });
    }
    public void AsyncTask(IEnumerator todo, float? doAt = null, string taskName = "")
    {
        if (!doAt.HasValue)
        {
            doAt = Time.time;
        }
        taskQ.Enqueue(new TaskMsg()
        {
            doAt = doAt.Value,
            todoCR = todo,
            taskName = taskName,
        });
    }

    /// <summary>
    /// OnFinish sets processDone whether the enumerator ended or threw, and the caller yields until
    /// then.
    /// </summary>
    public IEnumerator SyncTask(IEnumerator todo, float? doAt = null, string taskName = "")
    {
        var processDone = false;
        if (!doAt.HasValue)
        {
            doAt = Time.time;
        }
        var msg = new TaskMsg()
        {
            doAt = doAt.Value,
            todoCR = todo,
            taskName = taskName,
            OnFinish = () =>
            {
                processDone = true;
            },
        };
        taskQ.Enqueue(msg);
        yield return new WaitUntil(() => processDone);
    }

    private struct TaskMsg
    {
        public Action todo;
        public IEnumerator todoCR;
        public Action OnFinish;
        public float doAt;
        public string taskName;
    }

    /// <summary>
    /// Drives the enumerator by hand because C# forbids yield return inside a try block with a
    /// catch. Yielded values pass up so Unity waits on them; an exception reports through done and
    /// stops, and a normal end calls done with null.
    /// </summary>
    private IEnumerator RunThrowingIterator(IEnumerator enumerator, Action<Exception> done)
    {
        while (true)
        {
            object current;
            try
            {
                if (!enumerator.MoveNext())
                {
                    break;
                }
                current = enumerator.Current;
            }
            catch (Exception e)
            {
                done(e);
                yield break;
            }

            yield return current;
        }
        done(null);
    }

}
