/*
 * Base for module view models, adding virtual DisplayName and Glyph getters to BindableBase.
 */
using POSCelulares_WPF.Internal;

namespace POSCelulares_WPF.UserControls
{
	public abstract class ViewModelBase : BindableBase
	{
		public virtual string DisplayName { get; }

		public virtual string Glyph { get; }
	}
}
