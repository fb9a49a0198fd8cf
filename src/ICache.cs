using System;
using BrimeDex.APIShared;
using System.Collections;

namespace BrimeDex.APIShared
{
	/// <summary>
	/// An interface describing the basic methods of objects which store GALRITIX API objects temporarily 
	/// for faster performace.
	/// </summary>
	/// <remarks>
	/// This is a light-weight cache. It makes no attempt to synchronize
	/// its operations using locks or other synchronization techniques.
	/// The Put method of the cache is an atomic operation, which supports
	/// the multithreaded use of this cache. Changes made by a Put operation are
	/// are discovered by parallel Get operations as though they were made
	/// instaneously.
	/// All caches report their size. However, all implementations of this cache define their own means for specifying 
	/// the size of the cache.
	/// </remarks>
	public interface ICache
	{
		int CurrentSize { get; }
		IUnivIDObject[] ToArray(IUnivIDObject[] objects);
		object[] ToArray(object[] objects);
		IUnivIDObject GetItem(UnivID univID);
		object GetItem(String key);
		/// <summary>
		/// Put is the atomic step that lets parallel GetItem calls see a new entry at once without
		/// locking.
		/// </summary>
		void Put(IUnivIDObject obj);
		void Put(String key, object obj);
		void PutLazy(IUnivIDObject obj);
		void PutLazy(String key, object obj);
		/// <summary>
		/// Either every entry of the table is stored or none is, so readers never see part of a
		/// batch.
		/// </summary>
		void PutAllOrNone(Hashtable items);
	}
}
