// OpenAiStandIn: a small loopback server that stands in for an OpenAI-compatible model provider
// (the Chat Completions and Embeddings APIs under /v1/), so the project can be run and tested
// without a model. It is NOT a model: every answer is computed from the request.
//   POST /v1/chat/completions (plain or streamed as server-sent events):
//     1. last message has role "tool"          -> text "Tool result: <that message's content>"
//     2. a tool offered in "tools" is named in  -> a call to that tool; arguments = the first balanced
//        the last user message (whole name,        JSON object {...} in that message that parses, else {}
//        case-insensitive)
//     3. otherwise                              -> text "You said: <last user message>", plus a line
//                                                  "Context: <system/developer texts joined by a space>"
//                                                  when there are any system/developer messages
//   POST /v1/embeddings: hashed word counts. Lower-cased text split into words (letters/digits); each
//     word adds 1 at FNV-1a(word) mod D (D = 256 or "dimensions"); then L2-normalised (all-zero stays
//     zero). Texts sharing words get a high cosine similarity. encoding_format "base64" is supported.
// Any API key is accepted. Start: dotnet run --project stubs/OpenAiStandIn -- --urls http://127.0.0.1:5080
using System.Buffers.Binary;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

app.MapPost("/v1/embeddings", async (HttpRequest request) =>
{
    try
    {
        var body = await ReadBody(request);
        // Besides a string or an array of strings, the OpenAI API also takes token ids as input,
        // as an array of integers or of integer arrays. This stub rejects those with a 400.
        var inputs = body["input"] switch
        {
            JsonValue v when v.GetValueKind() == JsonValueKind.String => [v.GetValue<string>()],
            JsonArray a when a.Count > 0 && a.All(x => x?.GetValueKind() == JsonValueKind.String) => a.Select(x => x!.GetValue<string>()).ToList(),
            _ => throw new BadRequest("'input' must be a string or a non-empty array of strings."),
        };
        var dims = body["dimensions"] is JsonNode d ? d.GetValue<int>() : 256;
        if (dims <= 0) throw new BadRequest("'dimensions' must be a positive integer.");
        var format = body["encoding_format"]?.GetValue<string>() ?? "float";
        if (format is not ("float" or "base64")) throw new BadRequest("'encoding_format' must be 'float' or 'base64'.");
        var data = new JsonArray();
        var tokens = 0;
        for (var i = 0; i < inputs.Count; i++)
        {
            var words = Words(inputs[i]);
            // Usage here counts words from Words, not the tokenizer tokens that the OpenAI API
            // counts.
            tokens += words.Count;
            var vector = Embed(words, dims);
            JsonNode embedding;
            if (format == "base64")
            {
                var bytes = new byte[vector.Length * 4];
                for (var k = 0; k < vector.Length; k++) BinaryPrimitives.WriteSingleLittleEndian(bytes.AsSpan(k * 4), vector[k]);
                embedding = Convert.ToBase64String(bytes);
            }
            else embedding = new JsonArray(vector.Select(x => (JsonNode?)x).ToArray());
            data.Add(new JsonObject { ["object"] = "embedding", ["index"] = i, ["embedding"] = embedding });
        }
        return Json(new JsonObject
        {
            ["object"] = "list", ["data"] = data, ["model"] = body["model"]?.DeepClone(),
            ["usage"] = new JsonObject { ["prompt_tokens"] = tokens, ["total_tokens"] = tokens },
        });
    }
    catch (Exception e) when (e is BadRequest or JsonException or InvalidOperationException or FormatException)
    {
        return Error(e.Message);
    }
});

app.MapPost("/v1/chat/completions", async (HttpContext context) =>
{
    JsonObject body;
    List<JsonObject> messages;
    try
    {
        body = await ReadBody(context.Request);
        messages = body["messages"] is JsonArray arr && arr.Count > 0 && arr.All(m => m is JsonObject)
            ? arr.Cast<JsonObject>().ToList()
            : throw new BadRequest("'messages' must be a non-empty array of message objects.");
        foreach (var m in messages) _ = Text(m["content"]);
        _ = body["stream"]?.GetValue<bool>();
    }
    catch (Exception e) when (e is BadRequest or JsonException or InvalidOperationException or FormatException)
    {
        await Error(e.Message).ExecuteAsync(context);
        return;
    }

    // Compute the answer: either text or a single tool call.
    string? text = null, toolName = null, toolArgs = null;
    var last = messages[^1];
    if (Role(last) == "tool") text = "Tool result: " + Text(last["content"]);
    else
    {
        var user = Text(messages.LastOrDefault(m => Role(m) == "user")?["content"]);
        var tools = (body["tools"] as JsonArray ?? [])
            .Select(t => t?["function"]?["name"]?.GetValueKind() == JsonValueKind.String ? t["function"]!["name"]!.GetValue<string>() : null)
            .OfType<string>().Where(n => n.Length > 0)
            .Select(n => (Name: n, Match: Regex.Match(user, @"(?<![\w-])" + Regex.Escape(n) + @"(?![\w-])", RegexOptions.IgnoreCase)))
            .Where(t => t.Match.Success).OrderBy(t => t.Match.Index).ThenByDescending(t => t.Name.Length).ToList();
        if (tools.Count > 0)
        {
            toolName = tools[0].Name;
            toolArgs = FirstJsonObject(user) ?? "{}";
        }
        else
        {
            var systemTexts = messages.Where(m => Role(m) is "system" or "developer").Select(m => Text(m["content"])).ToList();
            text = "You said: " + user + (systemTexts.Count > 0 ? "\nContext: " + string.Join(" ", systemTexts) : "");
        }
    }

    var id = "chatcmpl-" + Guid.NewGuid().ToString("N");
    var callId = "call_" + Guid.NewGuid().ToString("N")[..24];
    var created = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    var model = body["model"]?.DeepClone() ?? "";
    var finish = toolName is null ? "stop" : "tool_calls";
    // Prompt and completion usage are word counts from Words, with a tool call's JSON counted the
    // same way. The OpenAI API counts tokenizer tokens, so these figures differ from a real
    // provider's for the same text.
    var promptTokens = messages.Sum(m => Words(Text(m["content"])).Count + (m["tool_calls"] is JsonNode tc ? Words(tc.ToJsonString()).Count : 0));
    var completionTokens = Words(text ?? toolName + " " + toolArgs).Count;
    JsonObject Usage() => new() { ["prompt_tokens"] = promptTokens, ["completion_tokens"] = completionTokens, ["total_tokens"] = promptTokens + completionTokens };
    JsonObject ToolCall(bool indexed)
    {
        var call = new JsonObject { ["id"] = callId, ["type"] = "function", ["function"] = new JsonObject { ["name"] = toolName, ["arguments"] = toolArgs } };
        if (indexed) call.Insert(0, "index", 0);
        return call;
    }

    if (body["stream"]?.GetValue<bool>() != true)
    {
        var message = new JsonObject { ["role"] = "assistant", ["content"] = text };
        if (toolName is not null) message["tool_calls"] = new JsonArray(ToolCall(false));
        await Json(new JsonObject
        {
            ["id"] = id, ["object"] = "chat.completion", ["created"] = created, ["model"] = model,
            ["choices"] = new JsonArray(new JsonObject { ["index"] = 0, ["message"] = message, ["finish_reason"] = finish }),
            ["usage"] = Usage(),
        }).ExecuteAsync(context);
        return;
    }

    var response = context.Response;
    response.ContentType = "text/event-stream";
    response.Headers.CacheControl = "no-cache";
    async Task Send(JsonObject chunk)
    {
        await response.WriteAsync("data: " + chunk.ToJsonString(jsonOptions) + "\n\n");
        await response.Body.FlushAsync();
    }
    JsonObject Chunk(JsonObject? delta, string? finishReason) => new()
    {
        ["id"] = id, ["object"] = "chat.completion.chunk", ["created"] = created, ["model"] = model.DeepClone(),
        ["choices"] = delta is null ? new JsonArray()
            : new JsonArray(new JsonObject { ["index"] = 0, ["delta"] = delta, ["finish_reason"] = finishReason }),
    };
    await Send(Chunk(new JsonObject { ["role"] = "assistant", ["content"] = "" }, null));
    // The tool call goes out whole in one delta, arguments included. The OpenAI API streams a
    // call's arguments as string fragments over several deltas, after the one that carries the
    // call's id and name.
    if (toolName is not null) await Send(Chunk(new JsonObject { ["tool_calls"] = new JsonArray(ToolCall(true)) }, null));
    else
        foreach (var piece in Regex.Split(text!, @"(?<=\s)").Where(p => p.Length > 0))
            await Send(Chunk(new JsonObject { ["content"] = piece }, null));
    await Send(Chunk(new JsonObject(), finish));
    if (body["stream_options"]?["include_usage"]?.GetValueKind() == JsonValueKind.True)
    {
        var usageChunk = Chunk(null, null);
        usageChunk["usage"] = Usage();
        await Send(usageChunk);
    }
    await response.WriteAsync("data: [DONE]\n\n");
    await response.Body.FlushAsync();
});

app.MapFallback(() => Results.Json(new { error = new { message = "Not found.", type = "invalid_request_error", param = (string?)null, code = "not_found" } }, statusCode: 404));

app.Run();

IResult Json(JsonObject o) => Results.Text(o.ToJsonString(jsonOptions), "application/json", Encoding.UTF8);

IResult Error(string message) => Results.Text(new JsonObject
{
    ["error"] = new JsonObject { ["message"] = message, ["type"] = "invalid_request_error", ["param"] = null, ["code"] = null },
}.ToJsonString(jsonOptions), "application/json", Encoding.UTF8, 400);

static async Task<JsonObject> ReadBody(HttpRequest request) =>
    await JsonNode.ParseAsync(request.Body) as JsonObject ?? throw new BadRequest("The request body must be a JSON object.");

static string? Role(JsonObject m) => m["role"]?.GetValueKind() == JsonValueKind.String ? m["role"]!.GetValue<string>() : null;

// Message content: a string, null, or an array of parts of which the "text" parts count.
static string Text(JsonNode? content) => content switch
{
    null => "",
    JsonValue v when v.GetValueKind() == JsonValueKind.String => v.GetValue<string>(),
    JsonArray parts => string.Join(" ", parts.Where(p => p?["type"]?.GetValueKind() == JsonValueKind.String && p["type"]!.GetValue<string>() == "text")
        .Select(p => p!["text"]?.GetValue<string>() ?? "")),
    _ => throw new BadRequest("Message 'content' must be a string or an array of content parts."),
};

static List<string> Words(string text)
{
    var words = new List<string>();
    var current = new StringBuilder();
    foreach (var c in text.ToLowerInvariant() + " ")
    {
        if (char.IsLetterOrDigit(c)) current.Append(c);
        else if (current.Length > 0) { words.Add(current.ToString()); current.Clear(); }
    }
    return words;
}

static float[] Embed(List<string> words, int dims)
{
    var vector = new double[dims];
    foreach (var word in words)
    {
        var hash = 2166136261u; // FNV-1a, 32-bit, over the word's UTF-8 bytes
        foreach (var b in Encoding.UTF8.GetBytes(word)) hash = (hash ^ b) * 16777619u;
        vector[hash % (uint)dims] += 1;
    }
    var norm = Math.Sqrt(vector.Sum(x => x * x));
    return vector.Select(x => norm > 0 ? (float)(x / norm) : 0f).ToArray();
}

// The first balanced {...} in the text (aware of JSON strings) that parses as a JSON object, compacted.
static string? FirstJsonObject(string text)
{
    for (var start = text.IndexOf('{'); start >= 0; start = text.IndexOf('{', start + 1))
    {
        int depth = 0, end = -1;
        var inString = false;
        for (var i = start; i < text.Length && end < 0; i++)
        {
            var c = text[i];
            if (inString) { if (c == '\\') i++; else if (c == '"') inString = false; }
            else if (c == '"') inString = true;
            else if (c == '{') depth++;
            else if (c == '}' && --depth == 0) end = i;
        }
        if (end < 0) continue;
        try { if (JsonNode.Parse(text[start..(end + 1)]) is JsonObject o) return o.ToJsonString(); }
        catch (JsonException) { }
    }
    return null;
}

sealed class BadRequest(string message) : Exception(message);

public partial class Program;
