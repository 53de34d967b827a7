/*
 * Pools one sound buffer and its copies so the same sound can play several times at once, up to
 * maxMixedSounds. Unlike the base pool, every created buffer stays in the list. GetObject returns
 * one that is neither playing nor looping, and creates a new one only when all are busy and the
 * cap allows it.
 */
namespace Brume
{
	public class BrumeSoundPool : Pool<BrumeSoundBuffer>
	{
		private BrumeSoundBuffer buffer;

		public BrumeSoundPool()
			: base()
		{
			
		}
		
		public BrumeSoundPool(BrumeSoundBuffer buf, int maxMixedSounds)
		{
			this.buffer = buf;
			this.maxSize = maxMixedSounds;
		}

		/// <summary>
		/// The first pooled object is the template buffer itself, and every later one is a copy of
		/// it.
		/// </summary>
		protected override BrumeSoundBuffer CreateNewPoolObject()
		{
			if (this.NbrObjects > 0)
			{
				return this.buffer.Copy();
			}
			else
			{
				return this.buffer;
			}
		}

		public void StopAll()
		{
			for (int i = 0; i < pool.Count; i++)
			{
				pool[i].Stop();
			}
		}

		public void SetAllVolume(int volume)
		{
			// The template buffer is the source of later copies, so it is set along with every
			// pooled buffer.
			buffer.Volume = volume;
			for (int i = 0; i < pool.Count; i++)
			{
				pool[i].Volume = volume;
			}
		}

		/// <summary>
		/// Returns null when no buffer has been created yet or when every buffer is playing or
		/// looping.
		/// </summary>
		public BrumeSoundBuffer GetAvailableSound()
		{
			if (this.NbrObjects == 0)
				return null;
			for (int i = 0; i < pool.Count; i++)
			{
				if (pool[i].Status != BrumeSoundParams.SOUND_STATE_PLAYS
				&& pool[i].Status != BrumeSoundParams.SOUND_STATE_LOOPING)
				{
					return pool[i];
				}

			}
			return null;
		}

		public override BrumeSoundBuffer GetObject()
		{
			BrumeSoundBuffer obj;

			lock (this.pool)
			{
                obj = GetAvailableSound();

                // When all buffers are busy and the cap has been reached, this returns null
                // instead of waiting.
                if (obj == null && this.nbrObjects < this.maxSize)
				{
                    obj = CreateNewPoolObject();
					pool.Add(obj);
					nbrObjects++;
				}
				else
				{
					obj = GetAvailableSound();
				}
			}
           
			return obj;
		}

		public override void  Dispose()
		{
            foreach (BrumeSoundBuffer sb in pool)
            {
                sb.Dispose();
            }
            this.buffer.Dispose();
			base.Dispose();
		}

    }
}
