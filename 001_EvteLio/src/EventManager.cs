using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.SpaceHulk.GUI;
using UnityEngine;

/// <summary>
/// Plays the result events of each action one after another: an event may play itself, otherwise
/// the EventView named after it does. Each one ends with EventFinished or the
/// EventProcessingFinished message; after the last, the board and panels are updated and input is
/// given back.
/// </summary>
public class EventManager : MonoBehaviour, IMessageSubscriber
{
	public static EventManager Instance { get; private set; }

	public static event SHUnit.UnitEvent OnUnitAdded;
	public static event SHUnit.UnitEvent OnUnitRemoved;

	private class EventBatch
	{
		public IAction Action;
		public List<IResultEvent> Events;
	}

	private Queue<EventBatch> batches = new Queue<EventBatch>();
	private List<IResultEvent> pendingEvents = new List<IResultEvent>();
	private IResultEvent currentEvent;
	private EventView currentView;
	private bool eventFinished;
	private bool processing;

	private Dictionary<Type, EventView> views = new Dictionary<Type, EventView>();
	private Dictionary<string, ActivateItemEventSubview> subviews = new Dictionary<string, ActivateItemEventSubview>();

	/// <summary>
	/// Counts the model updates received, so the ActionManager can tell a refused action.
	/// </summary>
	public int ModelUpdates { get; private set; }

	private void Awake()
	{
		Instance = this;
		MessageBroker.Instance.AddSubscriber(SystemQueues.CombatMessages, this, new List<int> { (int)CombatMessages.ModelUpdated });
		MessageBroker.Instance.AddSubscriber(CombatViewQueues.Default, this, new List<int> { (int)CombatViewMessages.EventProcessingFinished });
	}

	private void OnDestroy()
	{
		MessageBroker.Instance.RemoveSubscriber(this);
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void OnMessage(string queueName, Message message)
	{
		if (queueName == SystemQueues.CombatMessages)
		{
			ModelUpdates++;
			EventBatch batch = new EventBatch();
			batch.Action = Combat.ActionResolver.CurrentAction;
			batch.Events = new List<IResultEvent>(Combat.ActionResolver.ResultEvents);
			batches.Enqueue(batch);
			if (!processing)
			{
				processing = true;
				StartCoroutine(ProcessEvents());
			}
		}
		else if (message.MessageObject == currentEvent)
		{
			EventFinished(currentEvent);
		}
	}

	/// <summary>
	/// Marks the event being played as finished.
	/// </summary>
	public void EventFinished(IResultEvent e)
	{
		if (e == currentEvent)
		{
			eventFinished = true;
		}
	}

	private IEnumerator ProcessEvents()
	{
		StateManager.State = GameStates.Processing;
		while (batches.Count > 0)
		{
			EventBatch batch = batches.Dequeue();
			pendingEvents = batch.Events;
			while (pendingEvents.Count > 0)
			{
				IResultEvent e = pendingEvents[0];
				pendingEvents.RemoveAt(0);
				currentEvent = e;
				eventFinished = false;
				PlayEvent(batch.Action, e);
				while (!eventFinished)
				{
					yield return null;
				}
				currentView = null;
				currentEvent = null;
			}
		}
		processing = false;

		GameManager.Instance.UpdateView();
	}

	private void PlayEvent(IAction action, IResultEvent e)
	{
		if (e.HandleEvent(action))
		{
			return;
		}

		if (e is UnitAddedEvent)
		{
			if (OnUnitAdded != null)
			{
				OnUnitAdded(((UnitAddedEvent)e).Unit as SHUnit);
			}
		}
		else if (e is UnitRemovedEvent)
		{
			if (OnUnitRemoved != null)
			{
				OnUnitRemoved(((UnitRemovedEvent)e).Unit as SHUnit);
			}
		}

		EventView view = GetView(e.GetType().Name + "View");
		if (view == null)
		{
			eventFinished = true;
			return;
		}
		currentView = view;
		view.HandleEvent(action, e);
	}

	/// <summary>
	/// The view class of the given name, compared without case.
	/// </summary>
	private EventView GetView(string viewName)
	{
		foreach (Type type in typeof(EventView).Assembly.GetTypes())
		{
			if (type.IsSubclassOf(typeof(EventView)) && !type.IsAbstract && string.Equals(type.Name, viewName, StringComparison.OrdinalIgnoreCase))
			{
				EventView view;
				if (!views.TryGetValue(type, out view))
				{
					view = (EventView)Activator.CreateInstance(type);
					views[type] = view;
				}
				return view;
			}
		}
		return null;
	}

	public T GetSubview<T>() where T : ActivateItemEventSubview
	{
		return GetSubview(typeof(T).Name) as T;
	}

	/// <summary>
	/// The subview of the given class name, or null when there is none.
	/// </summary>
	public ActivateItemEventSubview GetSubview(string className)
	{
		ActivateItemEventSubview subview;
		if (!subviews.TryGetValue(className, out subview))
		{
			Type type = typeof(ActivateItemEventSubview).Assembly.GetType(className);
			if (type != null && typeof(ActivateItemEventSubview).IsAssignableFrom(type))
			{
				subview = (ActivateItemEventSubview)Activator.CreateInstance(type);
			}
			subviews[className] = subview;
		}
		return subview;
	}

	/// <summary>
	/// The view of type T that is playing its event now, or null.
	/// </summary>
	public T GetSyncView<T>() where T : EventView
	{
		return currentView as T;
	}

	/// <summary>
	/// True when attacks are still waiting to be played after the current event.
	/// </summary>
	public bool HasAttackEvents()
	{
		foreach (IResultEvent e in pendingEvents)
		{
			if (e is AttackEvent)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsProcessing
	{
		get { return processing; }
	}
}
