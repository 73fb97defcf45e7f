/*
 * A small profile record: private fields with short names hold the data, and properties expose
 * them. The two dates are stored as Unix timestamps and converted on every get and set.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Services
{
	public class ProfileState
	{
		public ProfileState()
		{
		}

		public DateTime LastModified {
			get { return mod.FromUnixTimestamp (); }
			set { mod = value.ToUnixTimestamp (); }
		}

		public DateTime UserCreated {
			get { return cre.FromUnixTimestamp (); }
			set { cre = value.ToUnixTimestamp (); }
		}

		public int Stars {
			get { return str; }
			set { str = value; }
		}

		public int JuneLevel {
			get { return lvl; }
			set { lvl = value; }
		}

		public string Language {
			get { return lang; }
			set { lang = value; }
		}

		public string Version {
			get { return ver; }
			set { ver = value; }
		}

		/// <summary>
		/// These fields are marked for Unity serialization, which uses field names, so renaming a
		/// field changes the serialized form.
		/// </summary>
		[SerializeField] private long mod;
		[SerializeField] private long cre;
		[SerializeField] private int str;
		[SerializeField] private int lvl;
		[SerializeField] private string lang;
		[SerializeField] private string ver;
	}
}
