using System.Collections;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Testing
{
	/// <summary>
	/// Debug scene that writes the special letters of every supported language into each font's
	/// text; the close button unloads it.
	/// </summary>
	public class FontTestController : SceneController<FontTestController, FontTestRoot>
	{
		public const string SampleText = "AaBbCc 0123456789 ÆØÅæøå ÄÖÜäöüß ÀÂÉÈÊËÎÏÔÙÛÇàâéèêëîïôùûç ÑñÁÍÓÚáíóú¿¡ ÃÕãõ ÌÒìò €$£ .,:;!?\"'()";

		public override IEnumerator Init()
		{
			SceneRoot.Texts.ForEach(text => text.text = SampleText);
			SceneRoot.CloseButton.onClick.AddListener(Close);
			return base.Init();
		}

		private void Close()
		{
			SceneRoot.CloseButton.onClick.RemoveAllListeners();
			SceneLoader.Unload(typeof(FontTestRoot));
		}
	}
}
