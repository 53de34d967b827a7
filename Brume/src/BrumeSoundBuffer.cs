namespace Brume
{
	/// <summary>
	/// One playable instance of a sound. BrumeSoundPool hands out the source buffer first, then
	/// copies of it, and takes back those whose Status is no longer playing or looping.
	/// </summary>
	public class BrumeSoundBuffer
	{
		/// <summary>
		/// DirectSound volume, in hundredths of a decibel: 0 is full volume, -10000 is silence.
		/// </summary>
		private int volume = 0;
		private BrumeSoundParams status = BrumeSoundParams.SOUND_STATE_NO;

		public BrumeSoundBuffer()
		{
		}

		public int Volume
		{
			get { return volume; }
			set { volume = value; }
		}

		public BrumeSoundParams Status
		{
			get { return status; }
		}

		/// <summary>
		/// A new instance of the same sound, at the same volume, that has not played yet.
		/// </summary>
		public BrumeSoundBuffer Copy()
		{
			BrumeSoundBuffer copy = new BrumeSoundBuffer();
			copy.volume = this.volume;
			return copy;
		}

		/// <summary>
		/// A playing or looping sound ends; the buffer is then free for the pool again.
		/// </summary>
		public void Stop()
		{
			if (status == BrumeSoundParams.SOUND_STATE_PLAYS || status == BrumeSoundParams.SOUND_STATE_LOOPING)
				status = BrumeSoundParams.SOUND_STATE_TERMINATED;
		}

		public void Dispose()
		{
			Stop();
			status = BrumeSoundParams.SOUND_STATE_NO;
		}
	}
}
