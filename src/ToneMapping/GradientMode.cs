/*
 * Lists four modes: gradient, inner gradient, outer gradient, or threshold.
 */
namespace ToneMapping
{
	public enum GradientMode
	{
		Gradient,
		InnerGradient,
		OuterGradient,
		Threshold
	}
}
