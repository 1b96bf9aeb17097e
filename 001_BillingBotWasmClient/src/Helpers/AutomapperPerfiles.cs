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
		CreateMap<ProcessedLine, ProcessedLineDto>();
		CreateMap<OrderLineIngramMicro, OrderLineIngramMicroDto>();
		CreateMap<Integration, IntegrationDto>();
		// The reverse map lets edited IntegrationDto values be turned back into Integration
		// entities.
		CreateMap< IntegrationDto, Integration>();
	}
}
