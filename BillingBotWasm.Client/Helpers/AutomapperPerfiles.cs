using AutoMapper;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;

namespace BillingBotWasm.Client.Helpers;

/// <summary>
/// Maps entities to their transfer objects, one way except for Integration.
/// </summary>
public class AutomapperPerfiles : Profile
{
	public AutomapperPerfiles()
	{
		// The edit dialog's tax code list is bound to the number of the line's tax code.
		CreateMap<ProcessedLine, ProcessedLineDto>()
			.ForMember(d => d.ItemTaxCodeNum, o => o.MapFrom((s, d) => int.TryParse(s.ItemTaxCode, out var code) ? code : 0));
		CreateMap<OrderLineIngramMicro, OrderLineIngramMicroDto>();
		CreateMap<Integration, IntegrationDto>();
		// The reverse map lets edited IntegrationDto values be turned back into Integration
		// entities.
		CreateMap< IntegrationDto, Integration>();
	}
}
