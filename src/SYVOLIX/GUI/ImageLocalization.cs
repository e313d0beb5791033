/*
 * Once, at Start, sets this GameObject's Image to the sprite that LocalizationManager returns for
 * the chosen type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace SYVOLIX.GUI
{
	public class ImageLocalization : MonoBehaviour
	{

		#region PUBLIC VARIABLES

		/// <summary>
		/// Set in the Inspector; it picks which localized sprite Start asks for.
		/// </summary>
		public ImageComponent type;

		#endregion

		#region PRIVATE VARIABLES

		private Image image;

		#endregion

		#region MONOBEHAVIOUR METHODS
		
		void Awake()
		{
			image = this.GetComponent<Image>();
		}

		void Start()
		{
			image.sprite = Singleton<LocalizationManager>.instance.LocalizedImage(type);
		}
    
		#endregion
	}
}
