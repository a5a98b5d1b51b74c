using System;
using System.Collections.Generic;

namespace App.Core
{
	/// <summary>
	/// Keeps one service per type. The program registers its services at start-up.
	/// </summary>
	public static class ServiceLocator
	{
		private static Dictionary<Type, object> services = new Dictionary<Type, object>();

		public static void Register<T>(T service)
		{
			ServiceLocator.services[typeof(T)] = service;
		}

		public static T Resolve<T>()
		{
			return (T)ServiceLocator.services[typeof(T)];
		}
	}
}
