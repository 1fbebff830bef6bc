using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ProtectionRuntime
{
	internal class MethodTokenMapper
	{
		[Serializable]
		private sealed class TypePredicateCache
		{
			public static readonly TypePredicateCache Instance = new TypePredicateCache();

			public static Func<Type, bool> NotNullPredicate;

			internal bool IsNotNull(Type type)
			{
				return type != null;
			}
		}

		/// <summary>
		/// Unlike GetTypesOrThrow, this keeps the types that did load and filters out the null
		/// entries for those that failed.
		/// </summary>
		private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException("assembly");
			}
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				IEnumerable<Type> types = ex.Types;
				// The predicate delegate is created once and cached in a static field for later
				// calls.
				Func<Type, bool> predicate = TypePredicateCache.NotNullPredicate;
				if (predicate == null)
				{
					predicate = TypePredicateCache.Instance.IsNotNull;
					TypePredicateCache.NotNullPredicate = predicate;
				}
				return types.Where<Type>(predicate);
			}
		}

		/// <summary>
		/// Maps tokens read from method bodies to their methods in this module. When two methods
		/// give the same token, the first one found wins.
		/// </summary>
		public static Dictionary<int, MethodBase> BuildMethodTokenMap(Module module)
		{
			Dictionary<int, MethodBase> dictionary = new Dictionary<int, MethodBase>();
			List<Type> list = GetTypesOrThrow(module.Assembly).ToList();
			// Adds the module's runtime type, which the assembly's type list does not include. It
			// may be null; the loop skips null.
			list.Add(GetModuleRuntimeType(module));
			for (int i = 0; i < list.Count; i++)
			{
				Type type = list[i];
				if (type == null)
				{
					continue;
				}
				List<MethodBase> methods = GetAllMethods(type);
				for (int j = 0; j < methods.Count; j++)
				{
					MethodBase method = methods[j];
					// Methods inherited from types in other modules are skipped.
					if (method.Module != module)
					{
						continue;
					}
					int? token = ReadMethodToken(method);
					if (token.HasValue)
					{
						int value = token.GetValueOrDefault();
						if (!dictionary.ContainsKey(value))
						{
							dictionary.Add(value, method);
						}
					}
				}
			}
			return dictionary;
		}

		public static Type GetModuleRuntimeType(Module module)
		{
			PropertyInfo property = module.GetType().GetProperty("RuntimeType", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (property == null)
			{
				return null;
			}
			return property.GetValue(module) as Type;
		}

		/// <summary>
		/// Returns the int stored at IL offset 8 when the body begins with the fixed 8-byte marker.
		/// Returns null otherwise, or on any exception.
		/// </summary>
		private static int? ReadMethodToken(MethodBase method)
		{
			try
			{
				MethodBody methodBody = method.GetMethodBody();
				if (methodBody == null)
				{
					return null;
				}
				byte[] ilBytes = methodBody.GetILAsByteArray();
				if (ilBytes == null)
				{
					return null;
				}
				if (ilBytes.Length >= 12 && BitConverter.ToUInt64(ilBytes, 0) == 18157383382357244923uL)
				{
					return BitConverter.ToInt32(ilBytes, 8);
				}
			}
			catch
			{
			}
			return null;
		}

		private static List<MethodBase> GetAllMethods(Type type)
		{
			List<MethodBase> list = new List<MethodBase>();
			ConstructorInfo[] constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			list.AddRange(constructors);
			MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			list.AddRange(methods);
			return list;
		}

		/// <summary>
		/// On a load failure, rethrows the first loader exception. Only when there are none does it
		/// rethrow the original exception.
		/// </summary>
		private static IEnumerable<Type> GetTypesOrThrow(Assembly assembly)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException("assembly");
			}
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				Exception[] loaderExceptions = ex.LoaderExceptions;
				for (int i = 0; i < loaderExceptions.Length; i++)
				{
					throw loaderExceptions[i];
				}
				throw ex;
			}
		}
	}
}
