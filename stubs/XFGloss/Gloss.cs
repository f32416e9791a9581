// Stand-in for XFGloss: the gradient is kept as bindable values; nothing draws it here.
using System.Collections.Generic;
using Xamarin.Forms;

namespace XFGloss
{
	public static class ContentPageGloss
	{
		public static readonly BindableProperty BackgroundGradientProperty =
			BindableProperty.CreateAttached("BackgroundGradient", typeof(Gradient), typeof(ContentPageGloss), null);

		public static Gradient GetBackgroundGradient(BindableObject page) => (Gradient)page.GetValue(BackgroundGradientProperty);

		public static void SetBackgroundGradient(BindableObject page, Gradient value) => page.SetValue(BackgroundGradientProperty, value);
	}

	[ContentProperty("Steps")]
	public class Gradient : BindableObject
	{
		public static readonly BindableProperty RotationProperty = BindableProperty.Create("Rotation", typeof(int), typeof(Gradient), 0);

		public int Rotation
		{
			get { return (int)GetValue(RotationProperty); }
			set { SetValue(RotationProperty, value); }
		}

		public IList<GradientStep> Steps { get; } = new List<GradientStep>();
	}

	public class GradientStep : BindableObject
	{
		public static readonly BindableProperty StepColorProperty = BindableProperty.Create("StepColor", typeof(Color), typeof(GradientStep), Color.Default);
		public static readonly BindableProperty StepPercentageProperty = BindableProperty.Create("StepPercentage", typeof(float), typeof(GradientStep), 0f);

		public Color StepColor
		{
			get { return (Color)GetValue(StepColorProperty); }
			set { SetValue(StepColorProperty, value); }
		}

		public float StepPercentage
		{
			get { return (float)GetValue(StepPercentageProperty); }
			set { SetValue(StepPercentageProperty, value); }
		}
	}
}
