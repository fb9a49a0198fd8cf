using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Collections.Generic;

namespace BrimeDex.APIShared
{
    /// <summary>
    /// 'Typesafe Enum' pattern used to represent all of the valid UnivID categories. Do not confuse this with the APICachingType pattern, which
    /// determines all of the cacheable objects in the DIF API.
    /// 
    /// Each UnivIDType instance is unique by name.  There is only one instance of an object per name, which is stored statically in the
    /// VALUES hashtable! Calling instance methods on UnivIDType objects returned from the methods within this class, or on constants of type
    /// UnivIDType, is always safe and thread safe.
    /// </summary>
    [Serializable]
    public class UnivIDType : IComparable, IComparable<UnivIDType>
    {
        readonly string name;
        readonly string description;
        readonly bool isSearchable;
        readonly bool isallornone;

        /// <summary>
        /// The defaults are not searchable, not all-or-none, and ID convertible to int.
        /// </summary>
        private UnivIDType(string name, string description)
            : this(name, description, false, false, true)
        {
        }

        private bool idAsIntValid = true;

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="name">String. UnivIDType to generate UnivID</param>
        /// <param name="description">String. Description</param>
        /// <param name="searchable">Boolean.</param>
        /// <param name="isallornone">Boolean. Should this type of UnivID be cached as either all cached or not at all?</param>
        /// <param name="idasintvalid">Boolean. Is the ID component of this UnivIDType able to be converted into an int for use in LDAP?</param>
        protected internal UnivIDType(string name, string description, bool searchable, bool isallornone, bool idasintvalid)
        {
            // Names are trimmed and upper-cased with the invariant culture, so " ndc " is stored
            // as "NDC". GetInstance normalizes its argument the same way, so the two must stay in
            // step. Interning makes equal names share one string instance.
            this.name = string.Intern(name.Trim().ToUpper(CultureInfo.InvariantCulture));
            this.description = description;
            this.isSearchable = searchable;
            this.isallornone = isallornone;
            this.idAsIntValid = idasintvalid;
        }

       /// <summary>
        /// Adds the supplied UnivIDype. Supports
        /// 'Double-Check Locking' pattern to guarantee uniqueness.
        /// </summary>
        /// <param name="type">UnivIDType. The UnivID Type to be added</param>
        /// <returns>UnivIDType. The UnivID Type added to the internal Hashtable.</returns>
        protected internal static UnivIDType PutType(UnivIDType type)
        {
            // Hashtable allows many readers alongside one writer, so this first read is done
            // without a lock. The read is repeated under the lock before adding, so a name is
            // never added twice.
            UnivIDType univIDType = null;
            univIDType = (UnivIDType)VALUES[type.Name];
            if (univIDType == null)
            {
                lock (daveyJonesLocker)
                {
                    univIDType = (UnivIDType)VALUES[type.Name];
                    if (univIDType == null)
                    {
                        univIDType = type;
                        VALUES.Add(univIDType.Name, univIDType);
                    }
                }
            }
            // If the name already exists, the earlier instance is returned and the supplied one is
            // discarded, together with its description and flags. Callers must use the returned
            // value.
            return univIDType;
        }

        /// <summary>
        /// Syntactic sugar for bring the code close to the Enum behavior.
        /// </summary>
        /// <returns>String. UnivIDType Name.</returns>
        public string Name
        {
            get
            {
                return name;
            }
        }

        //======================================================
        // Maintenance methods
        //======================================================

        /// <summary>
        /// UnivIDType Description.
        /// </summary>
        /// <returns>String. UnivIDType Description.</returns>
        public string Description
        {
            get
            {
                return description;
            }
        }

        /// <summary>
        /// Whether or not this UnivIDType can e searched directly or not.
        /// </summary>
        /// <returns>Bool. Whether this UnivIDType is searchable or not.</returns>
        public bool IsSearchable
        {
            get
            {
                return isSearchable;
            }
        }

        /// <summary>
        /// Whether or not this UnivIDType is all or none in the cache.
        /// or not.
        /// </summary>
        /// <returns>Bool. Whether this UnivIDType is all or none in the cache.</returns>
        public bool IsAllOrNone
        {
            get
            {
                return isallornone;
            }
        }

        /// <summary>
        /// Implementation of Object.Equals(Object).
        /// </summary>
        /// <param name="obj">Object. Instance</param>
        /// <returns>Bool</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as UnivIDType);
        }

        /// <summary>
        /// Strongly typed equals.
        /// </summary>
        /// <param name="item">UnivIDType. Item to be compared to this instance.</param>
        /// <returns>Bool</returns>
        public bool Equals(UnivIDType item)
        {
            if (item == null)
            {
                return false;
            }
            // Equality depends on the normalized name alone, so two instances with the same name
            // but different flags compare equal.
            return (this.name.Equals(item.name));
        }

        //======================================================
        // Override basic methods, allow compare and equals to work,etc
        //======================================================

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// This hash is consistent with Equals, because both use only the name.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        /// <summary>
        /// Implementation of IComparable.CompareTo(Object).
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>Integer</returns>
        public int CompareTo(object obj)
        {
            return CompareTo(obj as UnivIDType);
        }

        /// <summary>
        /// Strongly typed CompareTo method.
        /// </summary>
        /// <param name="other">UnivIDType</param>
        /// <returns>Integer</returns>
        public int CompareTo(UnivIDType other)
        {
            if (other == null)
            {
                // Non-instances are always "earlier" than instances.
                return 1;
            }
            // Names are already upper-cased, so this gives the same order as a plain ordinal
            // comparison.
            return string.Compare(this.ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public bool IdAsIntValid
        {
            get
            {
                return idAsIntValid;
            }
        }

        /// <summary>
        /// This is set only after both arrays have been assigned. If loading throws, it stays false
        /// and the next call retries the whole scan.
        /// </summary>
        private static bool univIdTypesLoaded = false;

        private static readonly Object daveyJonesLocker = new Object();
        private static readonly Object headLocker = new Object();

        private static readonly IDictionary VALUES = new Hashtable();

        private static UnivIDType[] allUnivIDTypes = null;

        private static UnivIDType[] apiSharedUnivIDTypes = null;

        /// <summary>
        /// Entries are separated by commas. In each entry, the first '|' piece is the assembly file
        /// and the remaining '|' pieces are namespaces, e.g. "A.dll|N1|N2,B.dll|N3". A null or
        /// empty setting falls back to the built-in list.
        /// </summary>
        private static readonly string univIDAssembliesToReflect = (!string.IsNullOrEmpty(Config.GetSetting("UnivIDAssembliesToReflect"))) ? Config.GetSetting("UnivIDAssembliesToReflect") : "FDBDIF4Core.dll|BrimeDex.DIF4.Core|BrimeDex.DIF4.Screening|BrimeDex.DIF4.Core.MedicarePartD|BrimeDex.DIF4.Core.Dosing,FDBMKF4ImageImprint.dll|GALRITIXHealth.MKF4.ImageImprint";

        /// <summary>
        /// Use: 
        ///    APISharedUnivIDType myType = UnivIDType.GetInstance("7260");
        /// Note: This method uses double-checked locking. See [Bloch-2001]
        /// </summary>
        /// <param name="name">
        /// String. UnivIDType Name To be returned.
        /// </param>
        /// <returns>
        /// UnivIDType. Internal UnivIDType requested.
        /// </returns>
        public static UnivIDType GetInstance(string name)
        {
            // Loading reads every scanned UnividType member, which runs those classes' static
            // initializers before the lookup. An unknown name returns null, and a null name
            // throws.
            forceLoadUnivIdTypes();
            return (UnivIDType)VALUES[name.Trim().ToUpper(CultureInfo.InvariantCulture)];
        }

        /// <summary>
        /// Returns all UnivIDTypes
        /// </summary>
        /// <returns>Array of UnivIDTypes</returns>
        public static UnivIDType[] GetAllUnivIDTypes()
        {
            forceLoadUnivIdTypes();
            // The shared array is returned itself, not a copy, so callers must not modify it.
            return allUnivIDTypes;
        }

        /// <summary>
        /// Returns all SharedAPI UnivIDTypes
        /// </summary>
        /// <returns>Array of UnivIDTypes</returns>
        public static UnivIDType[] GetAllSharedAPIUnivIDTypes()
        {
            forceLoadUnivIdTypes();
            return apiSharedUnivIDTypes;
        }

        private static void forceLoadUnivIdTypes()
        {
            if (!univIdTypesLoaded)
            {
                lock (headLocker)
                {
                    if (!univIdTypesLoaded)
                    {
                        // The executing assembly is scanned before the configured files.
                        // Duplicates are removed only within each pass, so a name found in both
                        // passes appears twice in the combined array.
                        List<UnivIDType> types = new List<UnivIDType>();
                        List<Type> classes = new List<Type>();
                        
                        // Load classes
                        classes.AddRange(getClassesFromPackage("BrimeDex.APIShared"));
                        classes.AddRange(getClassesFromPackage("BrimeDex.APIShared.Content"));
                        classes.AddRange(getClassesFromPackage("BrimeDex.APIShared.Content.Custom"));

                        UnivIDType[] asUnivIDTypes = forceLoadEachUnivIDTypes(classes);
                        types.AddRange(asUnivIDTypes);
                        apiSharedUnivIDTypes = asUnivIDTypes;

                        classes.Clear();
                        classes.AddRange(getClassesFromPackage());
                        
                        // This local shadows the static field, which is why the assignment below
                        // qualifies the static field with the class name.
                        UnivIDType[] allUnivIDTypes = forceLoadEachUnivIDTypes(classes);

                        types.AddRange(allUnivIDTypes);
                        
                        UnivIDType.allUnivIDTypes = types.ToArray();

                        univIdTypesLoaded = true;
                    }
                }
            }
        }

        private static UnivIDType[] forceLoadEachUnivIDTypes(List<Type> classes)
        {
            Hashtable hasher = new Hashtable();

            foreach (Type c in classes)
            {
                // Classes marked Obsolete are skipped. Inherited attributes are not considered.
                if (c.GetCustomAttributes(typeof(ObsoleteAttribute), false).Length == 0)
                {
                    // IgnoreCase lets any casing of "UnividType" match. Both a field and a
                    // property are checked, so a class can expose its type either way.
                    FieldInfo fi = c.GetField("UnividType", BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);

                    if (fi != null && fi.IsStatic && fi.IsPublic)
                    {
                        object dile = null;

                        try
                        {
                            dile = fi.GetValue(null);
                        }
                        catch (Exception e)
                        {
                            // A member that throws when read is logged to the console and skipped,
                            // so the rest of the scan goes on.
                            Console.WriteLine(e.StackTrace);
                        }

                        // The check matches the simple type name only, walking up the base types.
                        if (dile != null && GetExtendsUnivIDType(dile.GetType()))
                        {
                            // The key is the normalized name, and within one pass the first class
                            // found for a name wins.
                            if (!hasher.ContainsKey(dile.ToString()))
                            {
                                hasher.Add(dile.ToString(), (UnivIDType)dile);
                            }
                        }
                    }

                    PropertyInfo dalla = c.GetProperty("UnividType", BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);

                    if (dalla != null)
                    {
                        object beile = null;
                        try
                        {
                            beile = dalla.GetValue(null, null);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.StackTrace);
                        }

                        if (beile != null && GetExtendsUnivIDType(beile.GetType()))
                        {
                            if (!hasher.ContainsKey(beile.ToString()))
                            {
                                hasher.Add(beile.ToString(), (UnivIDType)beile);
                            }
                        }
                    }
                }
            }

            UnivIDType[] result = new UnivIDType[hasher.Count];

            // The result follows Hashtable enumeration order, not declaration order.
            hasher.Values.CopyTo(result, 0);

            return result;
        }

        private static bool GetExtendsUnivIDType(Type c)
        {
            bool result = false;
            if (c != null)
            {
                if (c.Name.Equals("UnivIDType"))
                {
                    result = true;
                }
                else
                {
                    // The recursion ends at object, whose BaseType is null.
                    result = GetExtendsUnivIDType(c.BaseType);
                }
            }
            return result;
        }

        private static List<Type> getClassesFromPackage(String nameSpace)
        {
            // Only the assembly containing this class is searched. Namespaces must match exactly,
            // so sub-namespaces are not included and each one is listed separately.
            Assembly a = Assembly.GetExecutingAssembly();
            List<Type> classes = new List<Type>();

            foreach (Type t in a.GetTypes())
            {
                if (t.Namespace == nameSpace)
                {
                    classes.Add(t);
                }
            }

            return classes;
        }

        private static List<Type> getClassesFromPackage()
        {
            List<Type> classes = new List<Type>();

            foreach (string fileNamesAndNamespaces in univIDAssembliesToReflect.Split(','))
            {
                string fileToReflect = fileNamesAndNamespaces.Split('|')[0];
                // For "X.dll|A|B", the file is "X.dll" and the namespaces are "A|B". For an entry
                // with no '|', IndexOf returns -1 and the whole entry is taken as the namespace
                // list.
                string namespaces = fileNamesAndNamespaces.Substring(fileNamesAndNamespaces.IndexOf("|") + 1);

                // A file that cannot be found yields null, and that entry is skipped without any
                // message.
                Assembly assemblyToReflect = getAssemblyToReflect(fileToReflect);

                if (assemblyToReflect != null)
                {
                    string[] namespaceBits = namespaces.Split('|');
                    foreach (Type t in assemblyToReflect.GetTypes())
                    {
                        foreach (String namespaceBit in namespaceBits)
                        {
                            if (t.Namespace == namespaceBit)
                            {
                                classes.Add(t);
                            }
                        }
                    }
                }
            }

            return classes;
        }

        private static Assembly getAssemblyToReflect(String assemblyFileName)
        {
            Assembly result = null;

            // The lookup order is the path as given (relative to the current directory), then the
            // application base directory, then its "bin" subfolder. The first match wins.
            if (File.Exists(assemblyFileName))
            {
                result = Assembly.LoadFrom(assemblyFileName);
            }
            else if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFileName)))
            {
                result = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFileName));
            }
            else if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin", assemblyFileName)))
            {
                result = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin", assemblyFileName));
            }

            return result;
        }

        /// <summary>
        /// This reads the registry itself, so it also includes types added through Register. The
        /// scanned arrays hold only what the scan found. Order follows Hashtable enumeration.
        /// </summary>
        public static UnivIDType[] ToArray()
        {
            // Load the enum
            forceLoadUnivIdTypes();

            lock (daveyJonesLocker)
            {
                UnivIDType[] array = new UnivIDType[VALUES.Count];
                int pos = 0;

                IEnumerator itr = VALUES.GetEnumerator();
                while (itr.MoveNext())
                {
                    array[pos++] = (UnivIDType)(((DictionaryEntry)(itr.Current)).Value);
                }

                return array;
            }
        }

        /// <summary>
        /// Add a new UnivIDType with a custom UnivIdObjectFactory object.
        /// </summary>
        /// <remarks>
        /// This method should be called before any calls to APIFactory.getInstance here.
        /// </remarks>
        /// <param name="name">String. UnivIDType to generate UnivID</param>
        /// <param name="description">String. Description</param>
        /// <param name="factory">UnivIDObjectFactory. Object Factory for Custom Cachetype</param>
        /// <returns>UnivIDType. API UnivIDType.</returns>
        public static UnivIDType Register(String name, String description, UnivIDObjectFactory factory)
        {
            // If the name already exists, the factory is registered against the existing instance
            // and the new description is ignored.
            UnivIDType type = PutType(new UnivIDType(name, description));
            UnivIDObjectFactory.Register(type, factory);
            return type;
        }

        /// <summary>
        /// Add a new UnivIDType with a custom UnivIdObjectFactory object.
        /// </summary>
        /// <remarks>
        /// This method should be called before any calls to APIFactory.getInstance here.
        /// </remarks>
        /// <param name="name">String. UnivIDType to generate UnivID</param>
        /// <param name="description">String. Description</param>
        /// <param name="factoryToRegister">UnivIDObjectFactory. Object Factory for Custom Cachetype</param>
        /// <param name="isallornone">Boolean. Will this be allornone in the cache</param>
        /// <returns>UnivIDType. API UnivIDType.</returns>
        public static UnivIDType Register(String name, String description, UnivIDObjectFactory factoryToRegister, bool isallornone = false)
        {
            // Holding the lock makes adding the type and registering its factory one step for
            // other callers that take the same lock. PutType takes this lock again, which Monitor
            // allows on the same thread.
            lock (daveyJonesLocker)
            {
                UnivIDType type = PutType(new UnivIDType(name, description, false, isallornone, true));
                UnivIDObjectFactory.Register(type, factoryToRegister);
                return type;
            }
        }

        /// <summary>
        /// Add a new UnivIDType with a custom UnivIdObjectFactory object.
        /// </summary>
        /// <remarks>
        /// This method should be called before any calls to APIFactory.getInstance here.
        /// </remarks>
        /// <param name="name">String. UnivIDType to generate UnivID</param>
        /// <param name="description">String. Description</param>
        /// <param name="factoryToRegister">UnivIDObjectFactory. Object Factory for Custom Cachetype</param>
        /// <param name="isallornone">Boolean. Will this be allornone in the cache</param>
        /// <param name="isidasintvalid">Boolean. Is this an int or not</param>
        /// <returns>UnivIDType. API UnivIDType.</returns>
        public static UnivIDType Register(String name, String description, UnivIDObjectFactory factoryToRegister, bool isallornone = false, bool isidasintvalid = true)
        {
            lock (daveyJonesLocker)
            {
                // Types added here are never searchable. Pass false for isidasintvalid when the ID
                // component cannot be converted to an int.
                UnivIDType type = PutType(new UnivIDType(name, description, false, isallornone, isidasintvalid));
                UnivIDObjectFactory.Register(type, factoryToRegister);
                return type;
            }
        }
    }
}
