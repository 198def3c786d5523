/*
 * Builds a signature from the values in argument order: it joins them, hashes with MD5, writes the
 * hash as lowercase hex, then Base64-encodes that hex text.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Serilog;

namespace Clients.Method.Handlers;

public static class SignatureHandler
{
    public static string GetSignature(ILogger logger, params string[] values)
    {
        // Null and empty values are skipped, so ("a", "", "b") signs the same as ("a", "b").
        var signature = string.Join("", values.Where(item => !string.IsNullOrEmpty(item)));
        logger.Information("{MethodName} -> input values: {Count}", nameof(GetSignature), values.Length);

        var signatureBytes = Encoding.UTF8.GetBytes(signature);
        using var md5 = MD5.Create();
        var hashBytes = md5.ComputeHash(signatureBytes);

        var builder = new StringBuilder();
        foreach (var t in hashBytes)
        {
            builder.Append(t.ToString("x2"));
        }

        return Convert.ToBase64String(Encoding.ASCII.GetBytes(builder.ToString()));
    }
}
