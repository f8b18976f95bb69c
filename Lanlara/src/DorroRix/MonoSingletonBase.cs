using UnityEngine;

namespace DorroRix
{
	/// <summary>
	/// Base of the game's singleton components: instance is the last T whose Awake has run, and
	/// null before any has. Subclasses that override Awake call base.Awake() first.
	/// </summary>
	public class MonoSingletonBase<T> : MonoBehaviour where T : class
	{
		public static T instance { get; private set; }

		public virtual void Awake()
		{
			instance = this as T;
		}
	}
}
