/*
 * Generic object pool that caps the number of created objects at maxSize and guards its list with
 * a lock. GetObject takes the most recently released object, creates a new one while under the
 * cap, or otherwise blocks until ReleaseObject pulses the list. Fill pre-creates objects without
 * exceeding the cap.
 */
using System.Collections.Generic;
using System.Threading;

namespace Brume
{
	public abstract class Pool<T> where T : new()
	{
		protected List<T> pool = new List<T>();
		protected int maxSize = 5;
		public int MaxSize
		{
			get { return maxSize; }
		}
		/// <summary>
		/// Counts the objects created so far, whether they sit in the list or have been handed out.
		/// </summary>
		protected int nbrObjects = 0;
		public int NbrObjects
		{
			get { return nbrObjects; }
		}

		public Pool()
		{
			this.pool.Capacity = this.maxSize;
		}

		public Pool(int maxSize)
		{
			this.maxSize = maxSize;
			this.pool.Capacity = maxSize;
		}

		public void Fill(int nbrNewObjects)
		{
			lock (this.pool)
			{
				// The request is clamped to the cap. For example, with 3 objects created, a cap of
				// 5 and a request of 4, only 2 are made.
				if (this.nbrObjects + nbrNewObjects > this.maxSize)
				{
					nbrNewObjects = this.maxSize - this.nbrObjects;
				}

				this.nbrObjects += nbrNewObjects;

				for (int i = 0; i < nbrNewObjects; i++)
				{
					this.pool.Add(CreateNewPoolObject());
				}
			}
		}

		protected abstract T CreateNewPoolObject();

		public virtual T GetObject()
		{
            T obj;

			lock (this.pool)
			{
				// Monitor.Wait releases the lock while waiting, and the loop rechecks the list
				// after each pulse.
				while (this.pool.Count == 0)
				{
					if (this.nbrObjects < this.maxSize)
					{
						// A newly created object is handed out directly without passing through
						// the list.
						obj = this.CreateNewPoolObject();
						nbrObjects++;
						return obj;
					}
					Monitor.Wait(this.pool);
				}
				obj = this.pool[this.pool.Count - 1];
				this.pool.RemoveAt(this.pool.Count - 1);
            }
        
            return obj;
        }

		public void ReleaseObject(T obj)
		{
			lock (this.pool)
			{
				this.pool.Add(obj);
				Monitor.Pulse(this.pool);
			}
		}

		public virtual void Dispose()
		{

		}
	}
}
