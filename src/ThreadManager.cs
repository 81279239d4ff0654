/*
 * Runs a background thread that keeps adding Task objects to a shared static queue while isRunning
 * stays set, and each frame the main thread dequeues what was there. Every queue access goes
 * through lockObject. OnDestroy clears isRunning and joins the thread so it ends before the object
 * goes.
 */
using UnityEngine;
using System.Threading;
using System.Collections.Generic;
using UnityEngine.UI;

public class ThreadManager : MonoBehaviour
{

    Thread thread;
    object lockObject = new object();
    /// <summary>
    /// volatile so the worker loop sees the flag cleared by OnDestroy on the main thread.
    /// </summary>
    volatile bool isRunning = true;

    class Task
    {
        public int type;
        public string data;
    }

    static Queue<Task> TaskQueue = new Queue<Task>();

    void Start()
    {
        if(thread == null)
        {
            thread = new Thread(RunThread);
            thread.Start();
        }
    }

    void Update()
    {
        // Only the tasks queued before this frame's drain are taken, so a busy worker cannot keep
        // the main thread here.
        int count;
        lock(lockObject)
        {
            count = TaskQueue.Count;
        }
        while (count-- > 0)
        {
            Task task;
            lock(lockObject)
            {
                task = TaskQueue.Dequeue();
            }
        }
    }

    void OnDestroy()
    {
        isRunning = false;
        if (thread != null)
            thread.Join();
    }


    void RunThread()
    {
        while (isRunning)
        {
            lock(lockObject)
            {
                TaskQueue.Enqueue(new Task());
            }
        }
    }
}
