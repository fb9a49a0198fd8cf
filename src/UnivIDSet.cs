namespace BrimeDex.APIShared {
    using System.Collections;
    using System.Collections.Generic;

    [System.SerializableAttribute()]
    public sealed class UnivIDSet : ICollection<UnivID>, IEnumerable<UnivID>, IEnumerable {
        readonly HashSet<UnivID> univIDs;
        /// <summary>
        /// The lock object is static, so every UnivIDSet instance shares it and an operation on one
        /// set waits on operations on any other set.
        /// </summary>
        private static readonly object lockit = new object();

        public UnivIDSet() {
            univIDs = new HashSet<UnivID>();
        }

        public UnivIDSet(UnivIDSet set) {
            // Copies the IDs of the given set; later changes to either set do not affect the
            // other.
            univIDs = new HashSet<UnivID>(set);
        }

        public UnivIDSet(IUnivIDObject[] items) {
            univIDs = new HashSet<UnivID>();

            // Duplicate IDs collapse into one entry; a null array or null element throws.
            for( int i = 0; i < items.Length; i++ ) {
                univIDs.Add( items[i].ID );
            }
        }

        public void Add( UnivID obj ) {
            lock( lockit ) {
                univIDs.Add(obj);
            }
        }

        /// <summary>
        /// Returns false when the ID was already present.
        /// </summary>
        public bool Add(IUnivIDObject obj) {
            lock( lockit ) {
                return univIDs.Add(obj.ID);
            }
        }

        public void AddAll( IUnivIDObject[] items ) {
            lock( lockit ) {
                foreach( IUnivIDObject item in items ) {
                    Add( item.ID );
                }
            }
        }

        public void AddAll( UnivIDSet items ) {
            lock( lockit ) {
                foreach( UnivID item in items ) {
                    Add( item );
                }
            }
        }

        public void Clear() {
            lock( lockit ) {
                univIDs.Clear();
            }
        }

        public bool Contains( UnivID obj ) {
            lock( lockit ) {
                return univIDs.Contains( obj );
            }
        }

        public bool Contains( IUnivIDObject obj ) {
            lock( lockit ) {
                return univIDs.Contains( obj.ID );
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            lock( lockit ) {
                // The enumerator walks a copy taken under the lock, so adds and removes during the
                // iteration do not disturb it.
                return new List<UnivID>(univIDs).GetEnumerator();
            }
        }

        public IEnumerator<UnivID> GetEnumerator() {
            lock( lockit ) {
                return new List<UnivID>(univIDs).GetEnumerator();
            }
        }

        public bool Remove( UnivID obj ) {
            lock( lockit ) {
                return univIDs.Remove( obj );
            }
        }

        public bool Remove( IUnivIDObject obj ) {
            lock( lockit ) {
                return univIDs.Remove( obj.ID );
            }
        }
        public int Count {
            get {
                return univIDs.Count;
            }
        }

        public bool IsReadOnly {
            get {
                return false;
            }
        }

        public UnivID[] ToArray() {
            lock( lockit ) {
                UnivID[] temp = new UnivID[univIDs.Count];
                univIDs.CopyTo(temp,0);
                return temp;
            }
        }

        public void CopyTo(UnivID[] array, int arrayIndex) {
            lock( lockit ) {
                univIDs.CopyTo( array, arrayIndex );
            }
        }

        /// <summary>
        /// Filter a list of UnivIDObjects based on ones in the set
        /// </summary>
        /// <remarks>
        /// This method uses the ArrayList implementation of the ICollection interface
        /// </remarks>
        /// <param name="univIDObjects"></param>
        /// <returns>An ArrayList (as cast as an ICollection)</returns>
        public ICollection Filter( IUnivIDObject[] univIDObjects ) {
            lock( lockit ) {
                ArrayList list = new ArrayList();

                for( int i = 0; i < univIDObjects.Length; i++ ) {
                    // Keeps the order of the input array and any duplicates it holds, since only
                    // membership of each ID is tested.
                    if( this.Contains( univIDObjects[i] ) )
                        list.Add( univIDObjects[i] );
                }

                return list;
            }
        }

        /// <summary>
        /// Given the set of IDs in this set, convert them into a list of instances
        /// </summary>
        /// <remarks>
        /// This method uses the ArrayList implementation of the ICollection interface
        /// </remarks>
        /// <returns>Returns an ArrayList (as cast as an ICollection) of instances of the UnivID objects</returns>
        public ICollection GetInstancesX() {
            lock( lockit ) {
                ArrayList list = new ArrayList();

                foreach( UnivID id in univIDs )
                    list.Add( id.GetInstanceX() );

                return list;
            }
        }

        /// <summary>
        /// Given the set of IDs in this set, convert them into a list of instances returning null for any that fail.
        /// </summary>
        /// <remarks>
        /// This method uses the ArrayList implementation of the ICollection interface
        /// </remarks>
        /// <returns>Returns an ArrayList (as cast as an ICollection) of instances of the UnivID objects</returns>
        public ICollection GetInstances() {
            lock( lockit ) {
                ArrayList ret = new ArrayList();

                // IDs whose instance lookup returns null are dropped, so the result can be shorter
                // than Count.
                foreach( UnivID id in univIDs ) {
                    IUnivIDObject obj = id.GetInstance();
                    if( obj != null )
                        ret.Add( obj );
                }

                return ret;
            }
        }

        public void RetainAll( UnivIDSet items ) {
            lock( lockit ) {
                univIDs.IntersectWith( items );
            }
        }

        public void RemoveAll( UnivIDSet items ) {
            lock( lockit ) {
                univIDs.ExceptWith( items );
            }
        }

    }
}
