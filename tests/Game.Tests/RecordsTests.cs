using Game.Context.Friend;
using Game.Extension.Utils;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The sign-in calendar: the login reply sets bit (today - sign start day) of the sign data,
	/// and the sign-in window shows day n (from 1) as signed when IsSigned(n).
	/// </summary>
	public class RecordsTests
	{
		[Fact]
		public void SignedDaysAreTheBitsTheLoginSets()
		{
			var records = new UserRecords();
			uint startDate = 86400u * 100u;
			records._SignStartDate = startDate;

			// Logins on the first and the third day of the calendar, as ReadLoginRecordInfo marks them.
			foreach (uint loginTime in new[] { startDate + 60u, startDate + 2u * 86400u + 60u })
			{
				uint elapsed = GeneralUtils.GetDay(loginTime) - GeneralUtils.GetDay(records._SignStartDate);
				records._SignData |= 1U << (int)elapsed;
			}

			Assert.True(records.IsSigned(1));
			Assert.False(records.IsSigned(2));
			Assert.True(records.IsSigned(3));
			Assert.False(records.IsSigned(0));

			records.Clear();
			Assert.False(records.IsSigned(1));
		}
	}
}
