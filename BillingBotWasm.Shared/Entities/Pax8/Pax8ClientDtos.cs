/*
 * Defines the client-list response exactly as the JSON arrives. Pax8ClientResponseDto wraps a
 * Content list of Pax8ClientRecordDto, each with an optional Pax8CompanyAddressDto, plus a
 * Pax8ClientPageDto of paging counts. Every property has a JsonPropertyName, so key matching does
 * not depend on the serializer's naming options.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Pax8;

// DTO for API response
public class Pax8ClientPageDto
{
    [JsonPropertyName("size")]
    public int? Size { get; set; }
    [JsonPropertyName("totalElements")]
    public int? TotalElements { get; set; }
    [JsonPropertyName("totalPages")]
    public int? TotalPages { get; set; }
    /// <summary>
    /// The paging counts are nullable, so a response without page data leaves them null rather than
    /// 0.
    /// </summary>
    [JsonPropertyName("number")]
    public int? Number { get; set; }
}

// DTO for API response
public class Pax8CompanyAddressDto
{
    [JsonPropertyName("street")]
    public string? Street { get; set; }
    [JsonPropertyName("city")]
    public string? City { get; set; }
    [JsonPropertyName("postalCode")]
    public string? PostalCode { get; set; }
    [JsonPropertyName("country")]
    public string? Country { get; set; }
    [JsonPropertyName("stateOrProvince")]
    public string? StateOrProvince { get; set; }
}

// DTO for API response
public class Pax8ClientRecordDto
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }
    [JsonPropertyName("name")]
    public string? Name { get; set; }
    [JsonPropertyName("address")]
    public Pax8CompanyAddressDto? Address { get; set; }
    [JsonPropertyName("website")]
    public string? Website { get; set; }
    [JsonPropertyName("status")]
    public string? Status { get; set; }
    [JsonPropertyName("externalId")]
    public string? ExternalId { get; set; }
    [JsonPropertyName("selfServiceAllowed")]
    public bool? SelfServiceAllowed { get; set; }
    [JsonPropertyName("billOnBehalfOfEnabled")]
    public bool? BillOnBehalfOfEnabled { get; set; }
}

// DTO for API response
public class Pax8ClientResponseDto
{
    /// <summary>
    /// Bound to the key spelt Content with a capital C, unlike the camelCase keys elsewhere in this
    /// file.
    /// </summary>
    [JsonPropertyName("Content")]
    public List<Pax8ClientRecordDto>? Content { get; set; }
    [JsonPropertyName("page")]
    public Pax8ClientPageDto? Page { get; set; }
}
