/*
 * Checks that BinarySerializer round-trips save-data dictionaries and allowed system types. It
 * also checks that deserializing a type outside the allowed set throws SerializationException.
 */
using System.Runtime.Serialization;
using SYVOLIX;
using Xunit;

public class BinarySerializerTests
{
    [Fact]
    public void SaveDataRoundTrips()
    {
        // The balance is stored as raw Int32 bytes, so reading them back with BitConverter proves
        // the bytes survived intact.
        var data = new Dictionary<UserKey, byte[]> { [UserKey.GoldBalance] = BitConverter.GetBytes(42) };
        var back = BinarySerializer.Deserialize<Dictionary<UserKey, byte[]>>(BinarySerializer.Serialize(data));
        Assert.Equal(42, BitConverter.ToInt32(back[UserKey.GoldBalance], 0));
    }

    [Fact]
    public void RefusesATypeFromOutsideTheGame()
    {
        // Serialize accepts the Uri value, and only Deserialize refuses it.
        var bytes = BinarySerializer.Serialize(new Dictionary<int, Uri> { [1] = new Uri("http://localhost/") });
        Assert.Throws<SerializationException>(() => BinarySerializer.Deserialize<Dictionary<int, Uri>>(bytes));
    }
}

public class BinarySerializerTypes
{
    [Fact]
    public void AllowsSystemCollectionsOfAllowedTypes()
    {
        // Both the string keys and the DateTime array inside the dictionary are allowed.
        var data = new Dictionary<string, DateTime[]> { ["saved"] = new[] { new DateTime(2020, 1, 2) } };
        Assert.Equal(data["saved"], BinarySerializer.Deserialize<Dictionary<string, DateTime[]>>(BinarySerializer.Serialize(data))["saved"]);
    }

    [Fact]
    public void RefusesACoreLibraryTypeOutsideTheAllowedFew()
    {
        // Version is a core library type but is not among the allowed ones, so it is refused just
        // like Uri.
        var bytes = BinarySerializer.Serialize(new Dictionary<int, Version> { [1] = new Version(1, 2) });
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => BinarySerializer.Deserialize<Dictionary<int, Version>>(bytes));
    }
}
