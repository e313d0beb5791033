/*
 * Keeps a button's icon in step with the shared AudioSettings.Volume value. Awake caches the
 * Image, Start shows the icon for the current value, and ToggleMute flips the value, swaps the
 * icon and plays a click only when unmuting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace SYVOLIX.GUI
{
	public class ButtonVolume : MonoBehaviour
	{

		#region EDITOR VARIABLES

		[SerializeField]
		private Sprite unmuted;
		[SerializeField]
		private Sprite muted;

		#endregion

		#region PRIVATE VARIABLES

		private Image image;

		#endregion

		#region MONOBEHAVIOUR METHODS
		
		void Awake()
		{
			// The Image must be on the same GameObject; Awake runs before Start, so the Image is
			// cached before either method uses it.
			image = this.GetComponent<Image>();
		}

		void Start()
		{
			switch(AudioSettings.Volume)
			{
				case Volume.Mute:
					image.sprite = muted;
					break;
						
				case Volume.Unmute:
					image.sprite = unmuted;
					break;
			}
		}
    
		#endregion

		#region PUBLIC VARIABLE METHODS

		public void ToggleMute()
		{
			switch(AudioSettings.Volume)
			{
				case Volume.Mute:
					AudioSettings.Volume = Volume.Unmute;

					image.sprite = unmuted;
					// The click plays after Volume is already Unmute.
					Singleton<AudioManager>.instance.PlaySFX(SFXType.BUTTON);
					break;
						
				case Volume.Unmute:
					AudioSettings.Volume = Volume.Mute;

					image.sprite = muted;
					break;
			}
		}

		#endregion
	}
}
