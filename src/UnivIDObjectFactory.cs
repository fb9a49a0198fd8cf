using System.Collections;

namespace BrimeDex.APIShared
{
    /// <summary>
    /// Builds the objects that UnivIDs of one UnivIDType identify. Factories are kept in a static
    /// registry keyed by UnivIDType; UnivIDType.Register and UnivIDTypeSearchable.Register fill it.
    /// </summary>
    public abstract class UnivIDObjectFactory
    {
        private static readonly Hashtable factories = new Hashtable();

        /// <summary>
        /// Registers the factory for the type; a later registration for the same type replaces it.
        /// </summary>
        public static void Register(UnivIDType type, UnivIDObjectFactory factory)
        {
            lock (factories)
            {
                factories[type] = factory;
            }
        }

        /// <summary>
        /// The factory registered for the type, or null when none is.
        /// </summary>
        public static UnivIDObjectFactory GetFactory(UnivIDType type)
        {
            return (UnivIDObjectFactory)factories[type];
        }

        /// <summary>
        /// The object the UnivID identifies, or null when there is none.
        /// </summary>
        public abstract IUnivIDObject GetInstance(UnivID univID);

        /// <summary>
        /// The domain of the UnivIDs this factory builds objects for.
        /// </summary>
        public virtual UnivIDDomain UnivIDDomain
        {
            get { return UnivIDDomain.GALRITIX; }
        }
    }
}
