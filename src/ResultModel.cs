/*
 * Carries the outcome of an operation: a success flag, a numeric code, a message and an exception,
 * with ResultModel<T> adding a typed Data payload. Every constructor except the parameterless ones
 * sets ResultCode to 0, and Message to null unless it copies a source. The Exception forms mark
 * failure, and the copy constructors carry status over from another result.
 */
using System;

namespace TriggerAction.CommonHelpers
{
    /// <summary>
    /// 成否返すだけ（でリロードが必要の場合）
    /// </summary>
    public class ResultModel
    {
        public bool Result { get; set; }

        public int ResultCode { get; set; }

        public string Message { get; set; }

        public Exception Error { get; set; }

        /// <summary>
        /// Leaves every property at its default, so Result starts false.
        /// </summary>
        public ResultModel()
        {
            
        }

        public ResultModel(bool result)
        {
            this.Result = result;
            this.ResultCode = 0;
            this.Message = null;
            this.Error = null;
        }


        public ResultModel(Exception ex)
        {
            this.Result = false;
            this.ResultCode = 0;
            this.Message = null;
            this.Error = ex;
        }

    }

    /// <summary>
    /// 成否と付加情報を返す
    /// </summary>
    public class ResultModel<T> : ResultModel
    {
        public T Data { get; set; }

        public ResultModel() : base()
        {
            
        }

        /// <summary>
        /// Copies the status but never the payload, so Data is default(T); a null source gives a
        /// failed result.
        /// </summary>
        public ResultModel(ResultModel src)
        {
            if (src == null)
            {
                this.Result = false;
                this.ResultCode = 0;
                this.Message = null;
                this.Error = null;
                this.Data = default(T);
                return;
            }
            this.Result = src.Result;
            this.ResultCode = src.ResultCode;
            this.Message = src.Message;
            this.Error = src.Error;
            this.Data = default(T);
        }

        public ResultModel(bool result)
        {
            this.Result = result;
            this.ResultCode = 0;
            this.Message = null;
            this.Error = null;
            this.Data = default(T);
        }

        /// <summary>
        /// Data is cast to T, so a payload of another type throws InvalidCastException, and a null
        /// payload throws when T is a non-nullable value type.
        /// </summary>
        public ResultModel(ResultModel<object> src)
        {
            if (src == null)
            {
                this.Result = false;
                this.ResultCode = 0;
                this.Message = null;
                this.Error = null;
                this.Data = default(T);
                return;
            }
            this.Result = src.Result;
            this.ResultCode = src.ResultCode;
            this.Message = src.Message;
            this.Error = src.Error;
            this.Data = (T)src.Data;
        }

        /// <summary>
        /// Wrapping a value marks the result as successful, even when data is null.
        /// </summary>
        public ResultModel(T data)
        {
            this.Result = true;
            this.ResultCode = 0;
            this.Message = null;
            this.Error = null;
            this.Data = data;
        }

        public ResultModel(Exception ex)
        {
            this.Result = false;
            this.ResultCode = 0;
            this.Message = null;
            this.Error = ex;
            this.Data = default(T);
        }

    }

}
