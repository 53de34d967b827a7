/*
 * Holds the color, attenuation, cone, range and enabled settings of a light and passes the whole
 * object to the graphics API through Update. The setters only store values. A change after Init
 * reaches the API only when Update is called again.
 */
namespace Brume {
    using System.Drawing;
    using Microsoft.DirectX;

    public class BrumeLight : BrumeLightedObject {
		/// <summary>
		/// Colors start as Color.Empty, and attenuation0 to attenuation2 start at zero because they
		/// have no initializer.
		/// </summary>
		protected System.Drawing.Color ambient = Color.Empty;
		protected System.Drawing.Color diffuse = Color.Empty;
		protected System.Drawing.Color specular = Color.Empty;
		protected float attenuation0;
		protected float attenuation1;
		protected float attenuation2;
		protected float falloff = 1.0f;
		/// <summary>
		/// Inner angle starts at 0.5 and outer at 0.6, so the inner cone lies inside the outer one.
		/// </summary>
		protected float innerConeAngle = 0.5f;
		protected float outerConeAngle = 0.6f;
		/// <summary>
		/// The range starts at 10 units and falloff at 1 unless a subclass or caller changes them.
		/// </summary>
		protected float range = 10.0f;

		/// <summary>
		/// With no initializer, a new light starts with enabled false.
		/// </summary>
		protected bool enabled;

		public Color Ambient {
			get { return this.ambient; }
			set { this.ambient = value; }
		}

		public Color Diffuse {
			get { return this.diffuse; }
			set { this.diffuse = value; }
		}

		public Color Specular {
			get { return this.specular; }
			set { this.specular = value; }
		}

		public float Attenuation0 {
			get { return this.attenuation0; }
			set { this.attenuation0 = value; }
		}

		public float Attenuation1 {
			get { return this.attenuation1; }
			set { this.attenuation1 = value; }
		}

		public float Attenuation2 {
			get { return this.attenuation2; }
			set { this.attenuation2 = value; }
		}

		public float Falloff {
			get { return this.falloff; }
			set { this.falloff = value; }
		}

		public float InnerConeAngle {
			get { return this.innerConeAngle; }
			set { this.innerConeAngle = value; }
		}

		public float OuterConeAngle {
			get { return this.outerConeAngle; }
			set { this.outerConeAngle = value; }
		}

		public float Range {
			get { return this.range; }
			set { this.range = value; }
		}


		public bool Enabled {
			get { return this.enabled; }
			set { this.enabled = value; }
		}

        public BrumeLight(Brume brume, string name) : base(brume, name) {
        }

		public override void Init() {
			// Init does nothing beyond pushing the current settings once.
			this.Update();
		}

		public void Update() {
			// The whole light is handed over, so every property is sent together rather than one
			// field at a time.
			brume.GraphicApi.UpdateLight(this);
		}
    }
}
