using System;

namespace Cruncher
{
    public enum CrunchResultType
    {
        //Операция выполнена успешно
        Success = 0,
        //Ошибка времени выполнения
        Exception = -1,
        //Не достаточно параметров для выполнения операции
        InsufficientParameters = -2,
        /// <summary>
        /// Values are negative so any failure gives a nonzero process exit code.
        /// </summary>
        InFileNotFound = -3,
        DoNotOverwriteOutFile = -4,
        CrunchTypeUndefined = -5
    }
}
