using UnityEngine;
using Xunit;

public class UtilsTests
{
    private static void AssertPoint(float x, float y, float z, Vector3 v)
    {
        Assert.Equal(x, v.x, 4);
        Assert.Equal(y, v.y, 4);
        Assert.Equal(z, v.z, 4);
    }

    [Fact]
    public void Utils_Md5SumAndBezierPoints()
    {
        Assert.Equal("5d41402abc4b2a76b9719d911017c592", Utils.Md5Sum("hello"));
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Utils.Md5Sum(""));

        var p0 = new Vector3(0, 0, 0);
        var p1 = new Vector3(1, 2, 0);
        var p2 = new Vector3(2, 0, 0);
        var p3 = new Vector3(3, 3, 1);
        AssertPoint(2, 0, 0, Utils.CalculateQuadraticBezierPoint(p0, p1, p2, 1f));
        AssertPoint(1, 1, 0, Utils.CalculateQuadraticBezierPoint(p0, p1, p2, 0.5f));
        AssertPoint(0, 0, 0, Utils.CalculateCubicBezierPoint(p0, p1, p2, p3, 0f));
        AssertPoint(3, 3, 1, Utils.CalculateCubicBezierPoint(p0, p1, p2, p3, 1f));
        var points = new[] { p0, p1, p2, p3, new Vector3(5, -1, 2) };
        AssertPoint(0, 0, 0, Utils.CalculateHigherOrderBezierPoint(points, 0f));
        AssertPoint(5, -1, 2, Utils.CalculateHigherOrderBezierPoint(points, 1f));
    }
}
