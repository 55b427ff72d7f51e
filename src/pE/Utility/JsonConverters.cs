using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace pE.Utility;

// Converters of JsonContext: stored rows (SQLite, IndexedDB, the cloud) give numbers and flags as
// numbers, as quoted text or as booleans; each converter reads every such form and writes the
// plain JSON value.

/// <summary>true/false, 1/0 and "1"/"0"/"true"/"false"; anything else is false.</summary>
public class SqliteBoolConverter : JsonConverter<bool>
{
    /// <summary>
    /// A JSON null also reaches this converter, because bool is a value type, and it reads as
    /// false. Any non-zero number is true, so 2 or -1 gives true and 0.0 gives false.
    /// </summary>
    public override bool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.TokenType switch
    {
        JsonTokenType.True => true,
        JsonTokenType.Number => reader.GetDouble() != 0,
        JsonTokenType.String => reader.GetString()?.Trim().ToLowerInvariant() is "1" or "true",
        _ => false
    };

    public override void Write(Utf8JsonWriter writer, bool value, JsonSerializerOptions options) => writer.WriteBooleanValue(value);
}

/// <summary>Numbers, numeric text and booleans as a long; null, empty or unreadable text as null.</summary>
internal static class TolerantNumber
{
    /// <summary>
    /// A number with a fraction goes through double and is cut toward zero: 3.7 gives 3 and -3.7
    /// gives -3. Text may carry spaces, a sign and an exponent but no thousands separator: " 1e3 "
    /// gives 1000 and "1,000" gives null.
    /// </summary>
    public static long? Read(ref Utf8JsonReader reader) => reader.TokenType switch
    {
        JsonTokenType.Number => reader.TryGetInt64(out long l) ? l : (long)reader.GetDouble(),
        JsonTokenType.String => double.TryParse(reader.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (long)d : null,
        JsonTokenType.True => 1,
        JsonTokenType.False => 0,
        _ => null
    };
}

public class TolerantInt32Converter : JsonConverter<int>
{
    /// <summary>
    /// Null, empty or unreadable values give 0. Unless the build checks overflow, the cast keeps
    /// only the low 32 bits of a long that does not fit.
    /// </summary>
    public override int Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => (int)(TolerantNumber.Read(ref reader) ?? 0);
    public override void Write(Utf8JsonWriter writer, int value, JsonSerializerOptions options) => writer.WriteNumberValue(value);
}

public class TolerantNullableInt32Converter : JsonConverter<int?>
{
    /// <summary>
    /// This lets Read see a JSON null and lets Write receive a null value. TolerantNumber turns the
    /// null into null, and Write has to write the null itself.
    /// </summary>
    public override bool HandleNull => true;
    public override int? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => (int?)TolerantNumber.Read(ref reader);
    public override void Write(Utf8JsonWriter writer, int? value, JsonSerializerOptions options)
    {
        if (value.HasValue) writer.WriteNumberValue(value.Value); else writer.WriteNullValue();
    }
}

public class TolerantInt64Converter : JsonConverter<long>
{
    public override long Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => TolerantNumber.Read(ref reader) ?? 0;
    public override void Write(Utf8JsonWriter writer, long value, JsonSerializerOptions options) => writer.WriteNumberValue(value);
}

public class TolerantNullableInt64Converter : JsonConverter<long?>
{
    /// <summary>
    /// This works as in the Int32 variant: Read gets JSON nulls and Write gets null values.
    /// </summary>
    public override bool HandleNull => true;
    public override long? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => TolerantNumber.Read(ref reader);
    public override void Write(Utf8JsonWriter writer, long? value, JsonSerializerOptions options)
    {
        if (value.HasValue) writer.WriteNumberValue(value.Value); else writer.WriteNullValue();
    }
}

/// <summary>ISO or SQLite text ("yyyy-MM-dd HH:mm:ss", taken as UTC) or Unix seconds; written as ISO 8601.</summary>
public class SqliteDateTimeOffsetConverter : JsonConverter<DateTimeOffset>
{
    public override DateTimeOffset Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Number)
        {
            // The value is taken as seconds, not milliseconds. A millisecond count such as
            // 1700000000000 lies past year 9999, so FromUnixTimeSeconds throws. A fractional
            // number makes GetInt64 throw.
            return DateTimeOffset.FromUnixTimeSeconds(reader.GetInt64());
        }
        string? text = reader.TokenType == JsonTokenType.String ? reader.GetString() : null;
        // Text without an offset is taken as UTC, and text with one keeps it. A null, another
        // token or unreadable text gives default(DateTimeOffset).
        return DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var value) ? value : default;
    }

    /// <summary>
    /// The round-trip format keeps the offset and the full fraction, so Read gets the same instant
    /// back.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, DateTimeOffset value, JsonSerializerOptions options) => writer.WriteStringValue(value.ToString("O", CultureInfo.InvariantCulture));
}
