using System;

namespace TelveTro.Practice.Reports.PrintScreen
{
	[Flags]
	enum DropLinePositions
	{
		None			= 0x0,
        OnNode			= 0x1,
        AboveNode		= 0x2,
		BelowNode		= 0x4,
		All				= 0x7
	}
}
