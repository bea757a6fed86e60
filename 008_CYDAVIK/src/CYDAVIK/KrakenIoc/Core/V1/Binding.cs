using System;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.KrakenIoc.Core.V1
{
    /// <summary>
    /// One entry of a container: the bound type and category, the class built for it (the bound
    /// type itself until To is called), and for a singleton the instance once built.
    /// </summary>
    public class Binding : IBinding
    {
        public Type BindedType { get; private set; }

        public string Category { get; private set; }

        public Type ImplementationType { get; private set; }

        public bool IsSingleton { get; private set; }

        /// <summary>
        /// The container that builds and injects this binding's instances.
        /// </summary>
        public Container Owner { get; private set; }

        public object Instance { get; set; }

        public Binding(Container owner, Type bindedType, string category)
        {
            Owner = owner;
            BindedType = bindedType;
            Category = category ?? string.Empty;
            ImplementationType = bindedType;
        }

        public IBinding To<TImplementation>()
        {
            Type implementationType = typeof(TImplementation);
            if (!BindedType.IsAssignableFrom(implementationType))
            {
                throw new InvalidOperationException(string.Format("Container: {0} cannot be bound to {1}", BindedType, implementationType));
            }
            ImplementationType = implementationType;
            Instance = null;
            return this;
        }

        public void AsSingleton()
        {
            IsSingleton = true;
        }
    }
}
