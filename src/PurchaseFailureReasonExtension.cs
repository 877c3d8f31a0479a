/*
 * Translates the purchasing library's PurchaseFailureReason into the game's own TransactionResult
 * through a one-to-one switch, so callers can report failures in a single enum.
 */
using System;
using UnityEngine.Purchasing;

public static class PurchaseFailureReasonExtension
{
    public static TransactionResult ToTransactionResult(this PurchaseFailureReason value)
    {
        switch (value)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                return TransactionResult.PurchasingUnavailable;
            case PurchaseFailureReason.ExistingPurchasePending:
                return TransactionResult.ExistingPurchasePending;
            case PurchaseFailureReason.ProductUnavailable:
                return TransactionResult.ProductUnavailable;
            case PurchaseFailureReason.SignatureInvalid:
                return TransactionResult.SignatureInvalid;
            // The source member is spelled UserCancelled and the target member is spelled
            // UserCanceled.
            case PurchaseFailureReason.UserCancelled:
                return TransactionResult.UserCanceled;
            case PurchaseFailureReason.PaymentDeclined:
                return TransactionResult.PaymentDeclined;
            case PurchaseFailureReason.DuplicateTransaction:
                return TransactionResult.DuplicateTransaction;
            case PurchaseFailureReason.Unknown:
                return TransactionResult.Unknown;
            default:
                // A value without a case throws instead of falling back to Unknown, so every
                // reason the enum gains needs its own case here.
                throw new MissingMemberException($"ToTransactionResult is missing an implementation for PurchaseFailureReason {value}");
        }
    }
}
