/*
 * A PercentRelativeLayout that tries to restore its previous height whenever its height drops
 * below 50 pixels. OnSizeChanged starts ResetHeight without awaiting it. ResetHeight then
 * repeatedly sets the layout height and requests a layout, with a short delay between tries, until
 * the measured height matches.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Support.Percent;
using Android.Util;

namespace AmbrosiaCharacterSheets.Droid.Controls
{
	public class FixedPercentRelativeLayout : PercentRelativeLayout
	{
		public FixedPercentRelativeLayout(Context context) : base(context)
		{
		}

		public FixedPercentRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public FixedPercentRelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected FixedPercentRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);

			if (h < 50)
			{
				ResetHeight(oldh);
			}
		}

		private async void ResetHeight(int newHeight)
		{
			const int maxIterations = 1000;
		    var safetyCounter = 0;
			// The loop ends on a matching measured height or after 1000 passes, whichever comes
			// first.
			while (safetyCounter < maxIterations && MeasuredHeight != newHeight)
			{
				await Task.Delay(1);

			    safetyCounter++;

				// The height is set before RequestLayout, so the next measure pass picks it up.
				LayoutParameters.Height = newHeight;
				RequestLayout();
			}
		}
	}
}
