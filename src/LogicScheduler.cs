using System.Collections.Generic;

/// <summary>
/// Runs callbacks after a delay in seconds. GameController ticks it every frame on scaled time,
/// so nothing scheduled runs while Time.timeScale is 0.
/// </summary>
public class LogicScheduler
{
    class Task
    {
        public CommonWorkFlow.Callback callback;
        public float delay;
    }

    List<Task> _tasks = new List<Task>();

    public void Schedule(CommonWorkFlow.Callback callback, float delay, string key = "")
    {
        _tasks.Add(new Task { callback = callback, delay = delay });
    }

    public void Update(float deltaTime)
    {
        // Callbacks may schedule new tasks, so the due ones are taken out before any runs.
        List<Task> due = new List<Task>();
        foreach (Task task in _tasks)
        {
            task.delay -= deltaTime;
            if (task.delay <= 0)
            {
                due.Add(task);
            }
        }
        _tasks.RemoveAll(due.Contains);
        foreach (Task task in due)
        {
            task.callback();
        }
    }
}
