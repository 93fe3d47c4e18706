/*
 * Checks that ProtectedInt behaves like an int through arithmetic, comparison, conversion,
 * formatting and its default value, and that strings written with WriteEncrypted read back as int,
 * bool or string, or as the given fallback for a key never written.
 */
using NordeVex.Encryption;
using Xunit;

public class EncryptionTests
{
	[Fact]
	public void ProtectedIntKeepsArithmeticComparisonAndConversion()
	{
		ProtectedInt gems = 20;
		gems += 5;
		gems -= 3;
		gems++;
		Assert.Equal(23, (int)gems);
		Assert.Equal(46, (int)(gems * 2));
		// 23 / 3 gives 7, so division truncates as int division does.
		Assert.Equal(7, (int)(gems / 3));
		Assert.True(gems >= 23 && gems > 22 && gems < 24 && gems <= 23 && gems == 23 && gems != 24);
		int plain = gems;
		Assert.Equal(23, plain);
		Assert.Equal("23", gems.ToString());
		Assert.Equal(new ProtectedInt(23), gems);

		// An unassigned one (every field zero) holds 0, as an int does.
		Assert.Equal(0, (int)default(ProtectedInt));
		Assert.Equal(5, (int)((new ProtectedInt[1])[0] + 5));
	}

	[Fact]
	public void EncryptedValuesReadBackTypedAndDefaultWhenAbsent()
	{
		Encryption.WriteEncrypted("test_gems", "1500");
		Encryption.WriteEncrypted("test_flag", "true");
		Encryption.WriteEncrypted("test_name", "Super Fez");

		Assert.Equal(1500, Encryption.ReadEncrypted("test_gems", 0));
		Assert.True(Encryption.ReadEncrypted("test_flag", false));
		Assert.Equal("Super Fez", Encryption.ReadEncrypted<string>("test_name", null));
		// test_missing is never written, so the fallback 42 comes back.
		Assert.Equal(42, Encryption.ReadEncrypted("test_missing", 42));
	}
}
