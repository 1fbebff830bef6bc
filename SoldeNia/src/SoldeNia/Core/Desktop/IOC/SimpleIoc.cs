using GalaSoft.MvvmLight.Ioc;
using SymeBex.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SoldeNia.Core.Desktop.IOC
{
    /// <summary>
    /// MvvmLight's container, with CreateInstance building objects whose constructor arguments
    /// are partly given by the caller.
    /// </summary>
    public class SimpleIoc : GalaSoft.MvvmLight.Ioc.SimpleIoc
    {
        public static new SimpleIoc Default { get; } = new SimpleIoc();

        /// <summary>
        /// Builds a new instance of the type with its [PreferredConstructor] (else its longest
        /// public one). Each parameter takes, in order: the IOCParameter of its name (or of its
        /// [Name]); the next unused given argument of its type; the instance registered under
        /// the key (a channel), else the default instance; its default value.
        /// </summary>
        public object CreateInstance(string key, Type type, object[] parameters)
        {
            var constructors = type.GetConstructors();
            var constructor = constructors.FirstOrDefault(c => c.GetCustomAttribute<PreferredConstructorAttribute>() != null)
                ?? constructors.OrderByDescending(c => c.GetParameters().Length).First();

            var named = parameters.OfType<IOCParameter>().ToList();
            var unused = parameters.Where(p => !(p is IOCParameter)).ToList();
            var arguments = new List<object>();

            foreach (var parameter in constructor.GetParameters())
            {
                var name = parameter.GetCustomAttribute<NameAttribute>()?.Name ?? parameter.Name;
                var iocParameter = named.FirstOrDefault(p => p.ParameterName == name);
                if (iocParameter != null)
                {
                    arguments.Add(iocParameter.ParameterValue);
                    continue;
                }

                var given = unused.FirstOrDefault(p => p != null && parameter.ParameterType.IsInstanceOfType(p));
                if (given != null)
                {
                    unused.Remove(given);
                    arguments.Add(given);
                }
                else if (IsRegistered(parameter.ParameterType, key))
                {
                    arguments.Add(GetInstance(parameter.ParameterType, key));
                }
                else if (IsRegistered(parameter.ParameterType, null))
                {
                    arguments.Add(GetInstance(parameter.ParameterType));
                }
                else if (parameter.HasDefaultValue)
                {
                    arguments.Add(parameter.DefaultValue);
                }
                else
                {
                    throw new InvalidOperationException($"No value for parameter {parameter.Name} of {type.Name}.");
                }
            }

            return constructor.Invoke(arguments.ToArray());
        }

        private bool IsRegistered(Type type, string key)
        {
            var isRegistered = GetType().GetMethods()
                .First(m => m.Name == nameof(IsRegistered) && m.IsGenericMethod && m.GetParameters().Length == (key == null ? 0 : 1))
                .MakeGenericMethod(type);
            return (bool)isRegistered.Invoke(this, key == null ? null : new object[] { key });
        }
    }
}
