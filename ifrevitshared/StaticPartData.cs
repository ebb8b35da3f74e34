/*
 * Gathers the generic forms and imported elements of one part in a Revit document, combines them,
 * and can delete them again. AddPrimitive queues forms; Merge drains the queue, keeping solids as
 * positives and combination candidates and combining each void with every candidate so far, one
 * transaction per pair. Errors counts failed combinations plus AddError calls, and each
 * transaction's failures preprocessor is given this instance. Destroy deletes every tracked
 * element, one transaction each, then clears all lists and resets the count.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    public class StaticPartData
    {
        private StaticDocumentContext context;

        private Document document;

        private Material material;

        /// <summary>
        /// Filled by AddPrimitive in call order and emptied by Merge, so order decides which solids
        /// each void meets.
        /// </summary>
        private Queue<GenericForm> primitives;

        private List<Element> imports;

        private List<CombinableElement> combinations;

        private List<GenericForm> positives;

        private List<GenericForm> negatives;

        private Group group;

        /// <summary>
        /// Combinations that threw plus AddError calls; only Destroy resets it.
        /// </summary>
        private int errors;

        public StaticPartData(StaticDocumentContext _context, Document _document)
        {
            context = _context;
            document = _document;

            material = null;

            primitives = new Queue<GenericForm>();
            imports = new List<Element>();

            combinations = new List<CombinableElement>();
            positives = new List<GenericForm>();
            negatives = new List<GenericForm>();

            errors = 0;
        }

        public StaticDocumentContext Context
        {
            get { return context; }
        }

        public Autodesk.Revit.DB.Material SolidMaterial
        {
            get { return  material; }
            set { material = value; }
        }

        public int Errors
        {
            get { return errors; }
        }

        public void AddPrimitive(Autodesk.Revit.DB.GenericForm body)
        {
            primitives.Enqueue(body);
        }

        public void AddImport(Autodesk.Revit.DB.Element element)
        {
            imports.Add(element);
        }

        public void Merge()
        {
            if (primitives.Count == 0) return;

            if (primitives.Count > 0)
            {
                do
                {
                    GenericForm primitive = primitives.Dequeue();

                    // A void only cuts solids queued before it: with the queue solid A, void V,
                    // solid B, V is combined with A while B stays uncut.
                    if (primitive.IsSolid)
                    {
                        positives.Add(primitive);
                        combinations.Add(primitive);
                    }
                    else
                    {
                        negatives.Add(primitive);

                        // On success a slot is replaced by the combined result, so a later void
                        // combines with that result rather than the bare solid; on failure the
                        // slot keeps its previous element.
                        for(int i = 0; i < combinations.Count; ++i)
                        {
                            CombinableElement element = combinations[i];
                            CombinableElement combination = MergeTwoPrimitives(element, primitive);

                            if(null != combination)
                            {
                                combinations[i] = combination;
                            }
                        }
                    }
                }
                while (primitives.Count > 0);
            }
        }

        private CombinableElement MergeTwoPrimitives(CombinableElement first, CombinableElement second)
        {
            StaticPartDataFailuresPreprocessor preprocessor = new StaticPartDataFailuresPreprocessor(this);

            // One transaction per pair, so a failed combination rolls back alone without undoing
            // earlier ones.
            Transaction transaction = TransactionUtils.CreateClearOnRollbackTransaction("MergeTwoPrimitives", this.document, preprocessor);

            try
            {
                transaction.Start();

                CombinableElementArray elements = this.document.Application.Create.NewCombinableElementArray();

                elements.Append(first);
                elements.Append(second);

                GeomCombination result = this.document.CombineElements(elements);

                // A commit that is not Committed returns null without counting an error; only an
                // exception increments errors.
                if (TransactionStatus.Committed == transaction.Commit())
                {
                    return result;
                }
            }
            catch (Exception)
            {
                transaction.RollBack();

                errors += 1;
            }
            finally
            {
                transaction.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Deletes in the order group, combinations, negatives, positives, still-queued primitives,
        /// imports.
        /// </summary>
        public void Destroy()
        {
            if (null != group)
            {
                this.DestroyElement(group);
            }

            foreach (CombinableElement combination in combinations)
            {
                this.DestroyElement(combination);
            }

            foreach (GenericForm negative in negatives)
            {
                this.DestroyElement(negative);
            }

            foreach (GenericForm positive in positives)
            {
                this.DestroyElement(positive);
            }

            foreach (Element primitive in primitives)
            {
                this.DestroyElement(primitive);
            }

            foreach (Element import in imports)
            {
                this.DestroyElement(import);
            }

            group = null;

            combinations.Clear();
            positives.Clear();
            negatives.Clear();
            primitives.Clear();
            imports.Clear();

            errors = 0;
        }

        private void DestroyElement(Element element)
        {
            // A solid sits in both positives and combinations until replaced, so the second visit
            // finds it invalid and skips it.
            if (!element.IsValidObject) return;

            StaticPartDataFailuresPreprocessor preprocessor = new StaticPartDataFailuresPreprocessor(this);

            Transaction transaction = TransactionUtils.CreateClearOnRollbackTransaction("DestroyElement", this.document, preprocessor);

            try
            {
                transaction.Start();

                document.Delete(element.Id);

                transaction.Commit();
            }
            catch(Exception)
            {
                transaction.RollBack();
            }
            finally
            {
                transaction.Dispose();
            }

            return;
        }

        public void AddError()
        {
            errors += 1;
        }
    }
}
