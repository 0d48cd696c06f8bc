using System.Collections;
using UnityEngine;

namespace PrisaFen
{
	/// <summary>
	/// Payload handed to observers; each module defines its own notification classes.
	/// </summary>
	public interface INotificationParam
	{
	}

	/// <summary>
	/// An observer registration: who observes, and the handler that receives each notification.
	/// </summary>
	public class ObserverNotification
	{
		public object observer;
		public System.Action<INotificationParam> notification;

		public void Call(INotificationParam param)
		{
			if (notification != null)
				notification(param);
		}
	}

	public interface IGame
	{
		void Pause();
		void UnPause();
	}

	public interface IManager
	{
		void Initialize();
	}

	/// <summary>
	/// A module the game drives: it is initialized by the game and tells registered observers what
	/// happened in it.
	/// </summary>
	public abstract class ModuleManager : MonoBehaviour, IGame, IManager
	{
		protected bool isPaused;

		/// <summary>
		/// The key is the observer itself, so registering the same observer twice throws.
		/// </summary>
		Hashtable observerContainer = new Hashtable();

		public abstract void Initialize();

		protected abstract IEnumerator Start();

		public abstract void Pause();

		public abstract void UnPause();

		protected abstract void Update();

		public void Register(ObserverNotification observer)
		{
			observerContainer.Add(observer, observer);
		}

		public void UnRegister(ObserverNotification observer)
		{
			observerContainer.Remove(observer);
		}

		protected void NotifyObservers(INotificationParam param)
		{
			foreach (ObserverNotification o in observerContainer.Keys)
				o.Call(param);
		}
	}

	/// <summary>
	/// The game behind a scene: Start initializes it and starts its state chain.
	/// </summary>
	public abstract class Game : MonoBehaviour
	{
		protected abstract void Initialize();

		protected abstract IEnumerator Start();

		protected abstract void Update();
	}
}
