/*
 * Gives the absolute difference as a percent of the two values' mean; for example, 90 and 110 give
 * 20.
 */
namespace BillingBotWasm.Shared.Helpers;
public static class MathEx
{
    public static double PercentageDifference(double x1, double x2)
    {
        double difference = Math.Abs(x1 - x2);

        double average = (x1 + x2) * 0.5;

        return (difference / average) * 100;
    }
}
