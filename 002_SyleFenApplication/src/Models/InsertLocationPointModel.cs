using SyleFen.DataLayer.DbTypes;

namespace SyleFen.Application.Models;

public class InsertLocationPointModel
{
    public List<LocationPoint> Points { get; set; } = new();
}
