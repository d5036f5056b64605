/*
 * Stores a workspace's text chunks with their embedding vectors in one shared PostgreSQL table,
 * keyed by workspace_id and data_source_id, and returns the chunks most similar to a query.
 * Writing and searching both embed through EmbedAsync, which uses the client from
 * CreateEmbeddingGenerator. Both connect through OpenAsync, which creates the table and indexes
 * when they are missing. Scoring happens in memory: a search reads every row of the workspace and
 * ranks the rows by cosine similarity.
 */
using System.ClientModel;
using Ixtetor.AIManagement.Workspaces;
using Microsoft.Extensions.AI;
using Npgsql;
using NpgsqlTypes;
using OpenAI;

namespace Ixtetor.AIManagement.WorkspaceDataSources;

// The chunks of a workspace's data sources in its vector store, embedded with its embedder.
public class WorkspaceVectorStore
{
    /// <summary>
    /// Interpolated into every SQL statement below, so it must stay a plain identifier.
    /// </summary>
    public const string TableName = "ai_management_chunks";

    /// <summary>
    /// Returns up to count chunk texts, best first. A workspace lacking an embedder or a vector
    /// store gets an empty list instead of the exceptions the helpers would throw.
    /// </summary>
    public virtual async Task<IReadOnlyList<string>> SearchAsync(WorkspaceDetailDto workspace, string text, int count = 3, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(workspace.EmbedderProvider) || string.IsNullOrWhiteSpace(workspace.VectorStoreProvider)
            || string.IsNullOrWhiteSpace(workspace.VectorStoreSettings))
        {
            return [];
        }

        var query = (await EmbedAsync(workspace, [text], cancellationToken))[0];
        await using var connection = await OpenAsync(workspace, cancellationToken);
        await using var command = new NpgsqlCommand($"SELECT content, embedding FROM {TableName} WHERE workspace_id = @workspace_id", connection);
        command.Parameters.AddWithValue("workspace_id", workspace.Id);
        var rows = new List<(string Content, double Score)>();
        await using (var reader = await command.ExecuteReaderAsync(cancellationToken))
        {
            while (await reader.ReadAsync(cancellationToken))
            {
                var embedding = reader.GetFieldValue<float[]>(1);
                // Rows whose vector length differs from the query's are skipped rather than
                // scored, since CosineSimilarity reads both arrays by the query's indices.
                if (embedding.Length == query.Length)
                {
                    rows.Add((reader.GetString(0), CosineSimilarity(query, embedding)));
                }
            }
        }

        // With count 3 and scores 0.9, 0.2, 0.7, 0.5, the result is the contents scoring 0.9, 0.7
        // and 0.5.
        return rows.OrderByDescending(r => r.Score).Take(count).Select(r => r.Content).ToList();
    }

    // Replaces the data source's rows with the given chunks, embedded.
    public virtual async Task WriteAsync(WorkspaceDetailDto workspace, Guid dataSourceId, IReadOnlyList<string> chunks, CancellationToken cancellationToken = default)
    {
        // Embedding runs before the transaction starts, so a failed call leaves the old rows
        // untouched; embeddings[i] belongs to chunks[i] because EmbedAsync keeps input order.
        var embeddings = await EmbedAsync(workspace, chunks, cancellationToken);
        await using var connection = await OpenAsync(workspace, cancellationToken);
        // The delete and the COPY share this transaction; if either fails, disposing it
        // uncommitted rolls back and the previous rows remain.
        await using var transaction = await connection.BeginTransactionAsync(cancellationToken);
        await DeleteRowsAsync(connection, dataSourceId, cancellationToken);
        await using (var writer = await connection.BeginBinaryImportAsync(
                         $"COPY {TableName} (workspace_id, data_source_id, chunk_index, content, embedding) FROM STDIN (FORMAT BINARY)", cancellationToken))
        {
            // An empty chunk list embeds nothing and writes no rows, so the call just clears the
            // data source.
            for (var i = 0; i < chunks.Count; i++)
            {
                await writer.StartRowAsync(cancellationToken);
                await writer.WriteAsync(workspace.Id, NpgsqlDbType.Uuid, cancellationToken);
                await writer.WriteAsync(dataSourceId, NpgsqlDbType.Uuid, cancellationToken);
                await writer.WriteAsync(i, NpgsqlDbType.Integer, cancellationToken);
                await writer.WriteAsync(chunks[i], NpgsqlDbType.Text, cancellationToken);
                await writer.WriteAsync(embeddings[i], NpgsqlDbType.Array | NpgsqlDbType.Real, cancellationToken);
            }

            // Without CompleteAsync, Npgsql cancels the import when the writer is disposed.
            await writer.CompleteAsync(cancellationToken);
        }

        await transaction.CommitAsync(cancellationToken);
    }

    public virtual async Task DeleteAsync(WorkspaceDetailDto workspace, Guid dataSourceId, CancellationToken cancellationToken = default)
    {
        await using var connection = await OpenAsync(workspace, cancellationToken);
        await DeleteRowsAsync(connection, dataSourceId, cancellationToken);
    }

    /// <summary>
    /// Sends at most 100 texts per call and returns one vector per text in input order. For
    /// example, 250 texts make calls of 100, 100 and 50, and an empty list makes no call.
    /// </summary>
    public virtual async Task<IReadOnlyList<float[]>> EmbedAsync(WorkspaceDetailDto workspace, IReadOnlyList<string> texts, CancellationToken cancellationToken = default)
    {
        using var generator = CreateEmbeddingGenerator(workspace);
        var vectors = new List<float[]>(texts.Count);
        foreach (var batch in texts.Chunk(100))
        {
            var embeddings = await generator.GenerateAsync(batch, cancellationToken: cancellationToken);
            vectors.AddRange(embeddings.Select(e => e.Vector.ToArray()));
        }

        return vectors;
    }

    /// <summary>
    /// Only the OpenAI provider is accepted; a missing provider or model name, or another provider,
    /// throws before any client is built.
    /// </summary>
    public virtual IEmbeddingGenerator<string, Embedding<float>> CreateEmbeddingGenerator(WorkspaceDetailDto workspace)
    {
        if (string.IsNullOrWhiteSpace(workspace.EmbedderProvider))
        {
            throw new InvalidOperationException($"The workspace {workspace.Name} has no embedder.");
        }

        if (workspace.EmbedderProvider != WorkspaceAppService.OpenAIProvider)
        {
            throw new InvalidOperationException($"Unknown embedder provider: {workspace.EmbedderProvider}.");
        }

        if (string.IsNullOrWhiteSpace(workspace.EmbedderModelName))
        {
            throw new InvalidOperationException($"The workspace {workspace.Name} has no embedder model name.");
        }

        var options = new OpenAIClientOptions();
        if (!string.IsNullOrWhiteSpace(workspace.EmbedderApiBaseUrl))
        {
            options.Endpoint = new Uri(workspace.EmbedderApiBaseUrl);
        }

        // An empty key becomes the text "none", since ApiKeyCredential rejects an empty key; a
        // base URL set above sends requests to that endpoint instead of the default one.
        return new OpenAIClient(new ApiKeyCredential(string.IsNullOrEmpty(workspace.EmbedderApiKey) ? "none" : workspace.EmbedderApiKey), options)
            .GetEmbeddingClient(workspace.EmbedderModelName)
            .AsIEmbeddingGenerator();
    }

    // Opens the workspace's PostgreSQL database and creates the table if it is missing.
    public virtual async Task<NpgsqlConnection> OpenAsync(WorkspaceDetailDto workspace, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(workspace.VectorStoreProvider) || string.IsNullOrWhiteSpace(workspace.VectorStoreSettings))
        {
            throw new InvalidOperationException($"The workspace {workspace.Name} has no vector store.");
        }

        if (workspace.VectorStoreProvider != WorkspaceAppService.PostgreSqlVectorStore)
        {
            throw new InvalidOperationException($"Unknown vector store provider: {workspace.VectorStoreProvider}.");
        }

        // VectorStoreSettings is used as the connection string; the caller owns the open
        // connection returned and must dispose it.
        var connection = new NpgsqlConnection(workspace.VectorStoreSettings);
        try
        {
            await connection.OpenAsync(cancellationToken);
            // The transaction-level advisory lock on the hash of the table name makes concurrent
            // openers run the CREATE statements one at a time.
            await using var command = new NpgsqlCommand(
                $"""
                 SELECT pg_advisory_xact_lock(hashtext('{TableName}'));
                 CREATE TABLE IF NOT EXISTS {TableName} (workspace_id uuid NOT NULL, data_source_id uuid NOT NULL, chunk_index int NOT NULL, content text NOT NULL, embedding real[] NOT NULL);
                 CREATE INDEX IF NOT EXISTS {TableName}_workspace_id ON {TableName} (workspace_id);
                 CREATE INDEX IF NOT EXISTS {TableName}_data_source_id ON {TableName} (data_source_id);
                 """, connection);
            await command.ExecuteNonQueryAsync(cancellationToken);
            return connection;
        }
        catch
        {
            await connection.DisposeAsync();
            throw;
        }
    }

    private static async Task DeleteRowsAsync(NpgsqlConnection connection, Guid dataSourceId, CancellationToken cancellationToken)
    {
        await using var command = new NpgsqlCommand($"DELETE FROM {TableName} WHERE data_source_id = @data_source_id", connection);
        command.Parameters.AddWithValue("data_source_id", dataSourceId);
        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    /// <summary>
    /// Cosine similarity over a's length, so b must be at least as long. For example, [1, 0] and
    /// [1, 1] give 1 / sqrt(1 × 2) ≈ 0.707, and a zero vector gives 0 instead of dividing by zero.
    /// </summary>
    private static double CosineSimilarity(float[] a, float[] b)
    {
        double dot = 0, normA = 0, normB = 0;
        for (var i = 0; i < a.Length; i++)
        {
            dot += a[i] * b[i];
            normA += a[i] * a[i];
            normB += b[i] * b[i];
        }

        return normA == 0 || normB == 0 ? 0 : dot / Math.Sqrt(normA * normB);
    }
}
