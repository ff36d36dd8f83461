// Stand-in for Firebase's Unity extensions (Firebase.Extensions): a task's continuation runs on the main thread,
// in the engine's next frame after the task is done.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            var done = new TaskCompletionSource<bool>();
            Action tick = null;
            tick = () =>
            {
                if (!task.IsCompleted)
                {
                    return;
                }
                Engine.FrameUpdate -= tick;
                Engine.Guard(() => continuation(task));
                done.SetResult(true);
            };
            Engine.FrameUpdate += tick;
            return done.Task;
        }
    }
}
