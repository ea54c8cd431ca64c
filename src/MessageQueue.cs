using System;
using System.Collections.Generic;

/// <summary> Carries work from the Parse tasks' threads to the main thread. </summary>
public class MessageQueue
{
	private Queue<Action> queue = new Queue<Action>();

	public void Enqueue(Action action)
	{
		lock(queue) queue.Enqueue(action);
	}

	public void Process()
	{
		while(true)
		{
			Action action;
			lock(queue)
			{
				if(queue.Count == 0) return;
				action = queue.Dequeue();
			}
			action();
		}
	}
}
