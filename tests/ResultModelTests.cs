/*
 * Checks that the typed copy constructor carries ResultCode and Message over and casts Data to the
 * target type, and that a result built from an exception fails and keeps that same exception
 * object.
 */
using System;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests
{
    /// <summary>
    /// ResultModel の成否と付加情報
    /// </summary>
    public class ResultModelTests
    {
        [Fact]
        public void TypedCopyCastsDataAndKeepsStatus()
        {
            var src = new ResultModel<object>("data") { ResultCode = 3, Message = "m" };

            var typed = new ResultModel<string>(src);

            Assert.True(typed.Result);
            Assert.Equal(3, typed.ResultCode);
            Assert.Equal("m", typed.Message);
            Assert.Equal("data", typed.Data);
            var error = new InvalidOperationException();
            Assert.Same(error, new ResultModel<string>(new ResultModel(error)).Error);
            Assert.False(new ResultModel<string>(new ResultModel(error)).Result);
        }

        [Fact]
        public void TypedCopyOfWrongDataTypeThrows()
        {
            var src = new ResultModel<object>("data");

            // Data is cast rather than converted, so string data copied into ResultModel<int>
            // throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => new ResultModel<int>(src));
        }
    }
}
