/*
 * Rewrites trees of conditions built from BinaryCondition nodes, each with an OPType, over leaf
 * conditions. ApplyNegation pushes KR nodes downward and moves andOp nodes above orOp nodes.
 * Normalize turns left-nested chains of a single KQ or Kq operator into right-nested ones, and
 * Simplify drops operands repeated within such a chain. Each method builds new nodes and clones
 * leaves rather than changing its input, so every condition subclass it reaches must override
 * Clone.
 */
using System;
using System.Data;
using Expressions;

namespace Sql {
    public abstract class SqlCondition : SqlNode {
        protected SqlCondition() {
        }

        public abstract bool Matches(DataRow row);

        /// <summary>
        /// aisLiteralToTest decides which of KQ and Kq acts as andOp; orOp is always the other one.
        /// </summary>
        public SqlCondition ApplyNegation(bool aisLiteralToTest) {
            var andOp = aisLiteralToTest ? SortOrder.KQ : SortOrder.Kq;
            var orOp = aisLiteralToTest ? SortOrder.Kq : SortOrder.KQ;
            var child = this as BinaryCondition;
            if (child != null) {
                // A KR node over another KR node collapses to the inner node's operand, which is
                // processed further. A KR node over KQ or Kq becomes the other operator with a KR
                // node around each operand, and that result is processed again.
                if (child.OPType == SortOrder.KR) {
                    var rchild = child.RightCondition as BinaryCondition;
                    if (rchild != null) {
                        if (rchild.OPType == SortOrder.KR) {
                            return rchild.RightCondition.ApplyNegation(aisLiteralToTest);
                        }
                        if (rchild.OPType == SortOrder.KQ
                            || rchild.OPType == SortOrder.Kq) {
                            var rvtOp = rchild.OPType == SortOrder.KQ
                                ? SortOrder.Kq
                                : SortOrder.KQ;
                            return new BinaryCondition(
                                rvtOp

                                , new BinaryCondition(SortOrder.KR, (SqlCondition)rchild.LeftCondition.Clone())
                                , new BinaryCondition(SortOrder.KR, (SqlCondition)rchild.RightCondition.Clone()))
                                .ApplyNegation(aisLiteralToTest);
                        }
                    }
                    else {
                        // A KR node over a leaf is rebuilt around the processed leaf.
                        return new BinaryCondition(SortOrder.KR, child.RightCondition.ApplyNegation(aisLiteralToTest));
                    }
                }
                else if (child.OPType == orOp) {
                    var lchild = child.LeftCondition as BinaryCondition;
                    var rchild = child.RightCondition as BinaryCondition;
                    // Distributes orOp over an andOp child: (a andOp b) orOp c becomes (a orOp c)
                    // andOp (b orOp c). c is cloned so the two branches do not share one node, and
                    // the result is processed again.
                    if (lchild != null
                        && lchild.OPType == andOp) {
                        return new BinaryCondition(
                            andOp

                            , new BinaryCondition(orOp
                            , (SqlCondition)lchild.LeftCondition.Clone(), (SqlCondition)child.RightCondition.Clone())

                            , new BinaryCondition(orOp
                            , (SqlCondition)lchild.RightCondition.Clone(), (SqlCondition)child.RightCondition.Clone()))
                            .ApplyNegation(aisLiteralToTest);
                    }
                    else if (rchild != null
                        && rchild.OPType == andOp) {
                        return new BinaryCondition(
                            andOp

                            , new BinaryCondition(orOp
                            , (SqlCondition)child.LeftCondition.Clone(), (SqlCondition)rchild.LeftCondition.Clone())

                            , new BinaryCondition(orOp
                            , (SqlCondition)child.LeftCondition.Clone(), (SqlCondition)rchild.RightCondition.Clone()))
                            .ApplyNegation(aisLiteralToTest);
                    }

                    // With no andOp child left, both operands are processed and the node is
                    // rebuilt.
                    return new BinaryCondition(orOp

                        , child.LeftCondition.ApplyNegation(aisLiteralToTest)

                        , child.RightCondition.ApplyNegation(aisLiteralToTest));
                }
                else if (child.OPType == andOp) {
                    return new BinaryCondition(andOp

                        , child.LeftCondition.ApplyNegation(aisLiteralToTest)

                        , child.RightCondition.ApplyNegation(aisLiteralToTest));
                }
            }
            // Leaves, binary nodes with any other operator, and KR nodes over such nodes come back
            // as unchanged clones.
            return (SqlCondition)this.Clone();
        }

        public SqlCondition Normalize() {
            var child = this as BinaryCondition;
            if (child != null) {
                var lchild = child.LeftCondition as BinaryCondition;
                // Rotates one level, normalizing each part: (a op b) op c becomes a op (b op c).
                if (lchild != null
                    && lchild.OPType == child.OPType) {
                    if (child.OPType == SortOrder.KQ
                        || child.OPType == SortOrder.Kq) {
                        return new BinaryCondition(child.OPType,
                            lchild.LeftCondition.Normalize(),
                            new BinaryCondition(child.OPType,
                                lchild.RightCondition.Normalize(),
                                child.RightCondition.Normalize()));
                    }
                }

                return new BinaryCondition(child.OPType,
                    child.LeftCondition.Normalize(),
                    child.RightCondition.Normalize());
            }
            return (SqlCondition)this.Clone();
        }

        /// <summary>
        /// Searches the chain of atype nodes under this one for a node structurally equal to
        /// aargument. It skips aargument's own instance, so an operand never matches itself.
        /// </summary>
        private bool ContainsOperand(SortOrder atype, SqlCondition aargument) {
            if (!object.ReferenceEquals(
                aargument, this)) {
                if (aargument.IsEqualTo((SqlNode)this)) {
                    return true;
                }
            }

            var child = this as BinaryCondition;
            if (child != null
                && child.OPType == atype) {
                if (child.LeftCondition.ContainsOperand(
                    atype, aargument)) {
                    return true;
                }
                if (child.RightCondition.ContainsOperand(
                    atype, aargument)) {
                    return true;
                }
            }
            return false;
        }

        public SqlCondition Simplify() {
            var child = this as BinaryCondition;
            if (child != null) {
                if (child.OPType == SortOrder.KQ
                    || child.OPType == SortOrder.Kq) {
                    // An operand that appears elsewhere in the same chain is dropped. For (a op b)
                    // op a, the right a matches the a inside the left side, so only (a op b) is
                    // kept and simplified.
                    if (child.ContainsOperand(
                        child.OPType, child.LeftCondition)) {
                        return child.RightCondition.Simplify();
                    }
                    if (child.ContainsOperand(
                        child.OPType, child.RightCondition)) {
                        return child.LeftCondition.Simplify();
                    }
                }

                var rebuilt = new BinaryCondition(
                    child.OPType,
                    child.LeftCondition.Simplify(),
                    child.RightCondition.Simplify());
                // Simplifying the children can expose new repeats, so the rebuilt node is checked
                // again. Each further pass drops one side, so the tree shrinks until no repeats
                // remain.
                if ((rebuilt.OPType == SortOrder.KQ || rebuilt.OPType == SortOrder.Kq)
                    && (rebuilt.ContainsOperand(rebuilt.OPType, rebuilt.LeftCondition)
                        || rebuilt.ContainsOperand(rebuilt.OPType, rebuilt.RightCondition))) {
                    return rebuilt.Simplify();
                }
                return rebuilt;
            }
            return (SqlCondition)this.Clone();
        }
    }
}
