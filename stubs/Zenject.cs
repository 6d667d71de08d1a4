// Stand-in for Zenject: [Inject] fields filled from a DiContainer, the bindings that GameInstaller makes,
// and a SceneContext that runs the installers and injects every component of the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
	[AttributeUsage(AttributeTargets.Field)]
	public class InjectAttribute : Attribute { }

	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message) { }
	}

	public class Binding
	{
		internal Type Type;
		internal object Id;
		internal Func<object> Get;
		internal DiContainer Container;

		public Binding WithId(object id)
		{
			Id = id;
			return this;
		}

		public Binding FromInstance(object instance)
		{
			Get = () => instance;
			return this;
		}

		// A new copy of the prefab, injected, on each Resolve.
		public Binding FromComponentInNewPrefab(UnityEngine.Object prefab)
		{
			Get = () =>
			{
				var component = (Component)UnityEngine.Object.Instantiate(prefab);
				Container.InjectGameObject(component.gameObject);
				return component;
			};
			return this;
		}
	}

	public class DiContainer
	{
		readonly List<Binding> _bindings = new List<Binding>();

		public DiContainer()
		{
			BindInstance(this);
		}

		public Binding Bind<T>()
		{
			var binding = new Binding { Type = typeof(T), Container = this };
			_bindings.Add(binding);
			return binding;
		}

		public Binding BindInstance<T>(T instance) => Bind<T>().FromInstance(instance);

		public T Resolve<T>() => (T)Resolve(typeof(T), null);

		public T ResolveId<T>(object id) => (T)Resolve(typeof(T), id);

		object Resolve(Type type, object id)
		{
			// The last matching binding wins here, whereas Zenject throws when more than one
			// binding matches a resolve for a single value.
			var binding = _bindings.LastOrDefault(b => b.Type == type && Equals(b.Id, id));
			if (binding == null)
				throw new ZenjectException("Unable to resolve '" + type.Name + "'" + (id == null ? "" : " with ID '" + id + "'"));
			return binding.Get();
		}

		public void Inject(object target)
		{
			// Only fields are filled in this stub; Zenject also injects members marked [Inject]
			// that are properties and methods.
			for (var type = target.GetType(); type != null; type = type.BaseType)
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (field.IsDefined(typeof(InjectAttribute)))
						field.SetValue(target, Resolve(field.FieldType, null));
		}

		public void InjectGameObject(GameObject gameObject)
		{
			foreach (var behaviour in gameObject.transform.GetComponentsInChildren<MonoBehaviour>())
				Inject(behaviour);
		}
	}

	public abstract class MonoInstaller : MonoBehaviour
	{
		[Inject] protected DiContainer Container;

		public abstract void InstallBindings();
	}

	public class SceneContext : MonoBehaviour
	{
		public MonoInstaller[] Installers;

		void Awake()
		{
			var container = new DiContainer();
			foreach (var installer in Installers)
			{
				container.Inject(installer);
				installer.InstallBindings();
			}
			foreach (var root in GameObject.All.Where(g => g.transform.parent == null).ToArray())
				container.InjectGameObject(root);
		}
	}
}
