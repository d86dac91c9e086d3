/*
 * Signals carrying a selected category, by its data or by its name.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class UICategoryButtonSelectSignal : Signal <TallenorUICategoryData>
	{

	}

	public class UICategoryButtonSelectByNameSignal : Signal <string>
	{

	}
}
