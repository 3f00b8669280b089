/*
 * Holds a date, a Celsius temperature and a summary, with the Fahrenheit value derived from
 * Celsius.
 */
namespace SyleFen.WebApi
{
    public class WeatherForecast
    {
        public DateOnly Date { get; set; }

        public int TemperatureC { get; set; }

        /// <summary>
        /// The division result is truncated toward zero before 32 is added: 20°C gives 20 / 0.5556
        /// ≈ 35.99, truncated to 35, so 32 + 35 = 67.
        /// </summary>
        public int TemperatureF => 32 + (int)(this.TemperatureC / 0.5556);

        public string? Summary { get; set; }
    }
}
