/*
 * Declares a registry-and-factory contract. Export configs, assemblies, types or ready instances
 * are registered under a contract type and, optionally, a contract name. Callers can then check,
 * remove or resolve them into one object or an array, passing an optional parameter array. The
 * generic overloads mirror the Type-based ones.
 */
using System;

namespace Origin.Reverse
{
    public interface IReverseProvider
    {
        void Register(params ExportConfig[] configs);
        void Register(params System.Reflection.Assembly[] assemblies);
        /// <summary>
        /// A type registration carries a singleton flag, while the overload below registers an
        /// already-built instance.
        /// </summary>
        void Register(string contractName, Type contractType, Type type, bool singleton);
        void Register(string contractName, Type contractType, object instance);
        void Unregister(string contractName, Type contractType);
        void Unregister(Type contractType);
        bool Contains(Type contractType);
        bool Contains(string contractName, Type contractType);

        object Create(string contractName, Type contractType, object[] parameters);
        /// <summary>
        /// Resolves every registration for the contract type at once, so no contract name is taken.
        /// </summary>
        object[] CreateMany(Type contractType, object[] parameters);
        bool Contains<TContract>();
        bool Contains<TContract>(string contractName);
        T Create<T>(string contractName, object[] parameters);
        object Create(string contractName, Type contractType);
        T Create<T>(string contractName);
        object Create(Type contractType, object[] parameters);
        T Create<T>(object[] parameters);
        object Create(Type contractType);
        T Create<T>();
        T[] CreateMany<T>(object[] parameters);
        object[] CreateMany(Type contractType);
        T[] CreateMany<T>();
    }
}
