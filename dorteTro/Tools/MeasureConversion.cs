/*
 * Converts millimetres to pixels at 300 dpi and works out the part of an image that matches a
 * print format. A format is given as width and height SizeRanges, and either range may be fixed
 * (min equals max) or variable. CalcRectInternally uses ShouldBeTurned to decide whether to swap
 * the format to the image's orientation. It then derives the variable side from the image's aspect
 * ratio, clamps it to its range, and centres the resulting rectangle, either cropping inside the
 * image or enclosing it.
 */
using System;
using dorteTro.Infrastructure.Contracts.Models;
using System.Windows;

namespace dorteTro.Tools
{

	public static class MeasureConversion
	{

        /// <summary>
        /// Berechnet die Pixel-Anzahl bei 300 dpi aus einem mm-Wert
        /// </summary>
        /// <param name="mm">Wert in mm</param>
        /// <returns>Anzahl der benötigten Pixel bei 300dpi</returns>
		public static int GetPixelFrom_mm(double mm)
		{
			// Millimetres go to centimetres, then inches, then times 300. For example 25.4 mm
			// gives 1 inch, which is 300 px, and 10 mm gives 118.11, which rounds to 118.
			return Convert.ToInt32((mm / 10.0 / 2.54) * 300.0);
		}
		/// <summary>
		/// Returns a rectangle in image pixels. With Fill it is cropped inside the image; without
		/// Fill it encloses the whole image, so a margin can be negative. For example, a 3000x2000
		/// image on a fixed 100x100 format gives (500,0,2000,2000) with Fill and (0,-500,3000,3000)
		/// without.
		/// </summary>
		public static Rect CalcRectInternally(SizeRange Width, SizeRange Height, double imageWidth, double imageHeight, bool Fill, bool turnable)
		{
			double AspectRatioImage = imageWidth / imageHeight;
			if (ShouldBeTurned(Width, Height, AspectRatioImage) & turnable)
			{
				SizeRange dummy = Width;
				Width = Height;
				Height = dummy;
			}

			double myWidth = Width.MinValue;
			double myHeight = Height.MinValue;

			// A variable height follows the image ratio from the minimum width and is clamped to
			// its range. A variable width is then derived from that height.
			if (Height.MinValue != Height.MaxValue)
			{
				myHeight = (imageHeight / imageWidth) * myWidth;
				myHeight = Math.Max(Height.MinValue, myHeight);
				myHeight = Math.Min(Height.MaxValue, myHeight);

			}

			if (Width.MinValue != Width.MaxValue)
			{
				myWidth = (imageWidth / imageHeight) * myHeight;
				myWidth = Math.Min(Width.MaxValue, myWidth);
				myWidth = Math.Max(Width.MinValue, myWidth);

			}

			double myAspectRatio = myWidth / myHeight;

			if (turnable)
			{
				// Clamping can still produce an orientation opposite to the image's, so the sides
				// are swapped once more when rotation is allowed.
				if (((myAspectRatio > 1 && AspectRatioImage < 1) || (AspectRatioImage > 1 && myAspectRatio < 1)))
				{
					double dummy;
					dummy = myHeight;
					myHeight = myWidth;
					myWidth = dummy;
					myAspectRatio = myWidth / myHeight;
				}
			}

			// True when the image is relatively wider than the format, which puts the slack at the
			// top and bottom.
			bool CuttingBottomTop = (AspectRatioImage > myAspectRatio);


			double MarginLeft = 0;
			double MarginTop = 0;
			double rectWidth = 0;
			double rectHeight = 0;
            if ((CuttingBottomTop && !Fill) || (!CuttingBottomTop && Fill))
			{
				rectWidth = imageWidth;
				MarginLeft = 0;
				rectHeight = (rectWidth * myHeight) / myWidth;


				if (rectHeight > imageHeight && Fill)
				{
					rectHeight = imageHeight;
					rectWidth = (rectHeight / myHeight) * myWidth;
				}
				MarginTop = (imageHeight - rectHeight) / 2;
			}
			else
			{
				rectHeight = imageHeight;
				MarginTop = 0;
				rectWidth = (rectHeight / myHeight) * myWidth;
				if (rectWidth > imageWidth && Fill)
				{
					rectWidth = imageWidth;
					rectHeight = (rectWidth * myHeight) / myWidth;
				}

				MarginLeft = (imageWidth - rectWidth) / 2;
			}
			// Values are truncated toward zero, so -500.7 becomes -500.
			MarginLeft = (int)MarginLeft;
			MarginTop = (int)MarginTop;
			rectWidth = (int)rectWidth;
			rectHeight = (int)rectHeight;

			return new Rect(MarginLeft, MarginTop, rectWidth, rectHeight);

		}


		/// <summary>
		/// Returns true only when one ratio is above 1 and the other below 1. An exactly square
		/// format or image never triggers a turn. For example, a fixed 100x150 format (0.67) with a
		/// 1.5 image returns true.
		/// </summary>
		public static bool ShouldBeTurned(SizeRange Width, SizeRange Height, double AspectRatioImage)
		{
			double AspectRatioFormat = 0;

			// For a variable side, the ratio uses its maximum only when both minimums are equal;
			// otherwise it uses minimum over minimum.
			if (Height.MinValue != Height.MaxValue)
			{
				if (Height.MinValue == Width.MinValue)
				{
					AspectRatioFormat = Width.MinValue / Height.MaxValue;
				}
				else
				{
					AspectRatioFormat = Width.MinValue / Height.MinValue;
				}
			}
			else if (Width.MinValue != Width.MaxValue)
			{
				if (Height.MinValue == Width.MinValue)
				{
					AspectRatioFormat = Width.MaxValue / Height.MinValue;
				}
				else
				{
					AspectRatioFormat = Width.MinValue / Height.MinValue;
				}
			}
			else
			{
				AspectRatioFormat = (Width.MinValue / Height.MinValue);
			}

			return (((AspectRatioFormat > 1 && AspectRatioImage < 1) || (AspectRatioImage > 1 && AspectRatioFormat < 1)));



		}


	}



}
