/*
 * Three levels, with green highest at 2 and red at 0, the default value.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum TrafficLightEnum
    {
        green = 2,
        yellow = 1,
        red = 0
    }
}
