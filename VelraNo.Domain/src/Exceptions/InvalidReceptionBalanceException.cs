/*
 * An exception that passes its message to Exception and adds no members.
 */
using System;

namespace VelraNo.Domain.Exceptions;

public class InvalidReceptionBalanceException(string message) : Exception(message)
{

}
