/*
 * Unit tests of data models without UI: the User record's round trip through MainRecord and JSON,
 * mission wager pay-out and localised text lookup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Xunit;

public class ModelTests
{
	[Fact]
	public void PlayerRecordWrittenToMainRecordJsonReadsBackEveryValue()
	{
		User written = new User();
		int n = 1;
		// Each public field gets a value derived from n by its type, and each bool is flipped from
		// its default. A field that is not written, not read back, or read into another field
		// therefore shows as a mismatch. Any other type is given a list of strings, so a field of
		// a different type makes SetValue throw.
		foreach (FieldInfo field in typeof(User).GetFields())
		{
			Type type = field.FieldType;
			object value = type == typeof(string) ? "s" + n
				: type == typeof(int) ? n
				: type == typeof(uint) ? (uint)n
				: type == typeof(float) ? n + 0.5f
				: type == typeof(bool) ? !(bool)field.GetValue(written)
				: type == typeof(TTDateTime) ? new TTDateTime(new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(n))
				: (object)new List<string> { "a" + n, "b" + n };
			field.SetValue(written, value);
			n++;
		}

		MainRecord record = new MainRecord();
		written.WriteRecord(record);
		User read = new User();
		read.ReadRecord(JsonConvert.DeserializeObject<MainRecord>(JsonConvert.SerializeObject(record)));

		// Each value is compared as its field name plus JSON text, so a failure names the field.
		foreach (FieldInfo field in typeof(User).GetFields())
			Assert.Equal(field.Name + " " + JsonConvert.SerializeObject(field.GetValue(written)),
				field.Name + " " + JsonConvert.SerializeObject(field.GetValue(read)));
	}

	[Fact]
	public void AMissionPaysItsWagersWinAmountAndNothingWithoutAWager()
	{
		Mission mission = new Mission { reward = 500u };
		// With no wager, winnings are 0; the mission's 500 reward is not counted in them.
		Assert.Equal(0u, mission.GetWagerWinnings());

		mission.wager = new Wager(1000u, 2500u, 0);
		Assert.Equal(2500u, mission.GetWagerWinnings());
	}

	[Fact]
	public void ALocalisedStringFillsItsPlaceholderAndAMissingKeyShowsTheKey()
	{
		TestGame.StartEngine();
		Assert.Equal("12 horse bucks added!", (string)iLoc.T("popupCashAdded", new iLocHash("amount", "12")));
		Assert.Equal("noSuchKey", (string)iLoc.T("noSuchKey"));
	}
}
