/*
 * Base for the mapped entities, giving each an abstract Detach. Three helpers rebuild a set, an
 * entity reference or a link as fresh holders, detaching the held entities along the way.
 */
using System;
using System.Data.Linq;
using System.Linq;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// Provides the base functionality for LINQ entities.
    /// </summary>
    public abstract class LinqEntityBase
    {
        protected LinqEntityBase()
        {
        }

        /// <summary>
        /// Detaches the entity from the LINQ data context.
        /// </summary>
        public abstract void Detach();

        protected static EntitySet<TEntity> Detach<TEntity>(EntitySet<TEntity> set, Action<TEntity> onAdd, Action<TEntity> onRemove)
            where TEntity : LinqEntityBase
        {
            // An unloaded set is not read; its contents are dropped and an empty set with the
            // callbacks is returned.
            if (set == null || !set.HasLoadedOrAssignedValues)
            {
                return new EntitySet<TEntity>(onAdd, onRemove);
            }

            var entities = set.ToList();
            entities.ForEach(t => t.Detach());
            var detachedSet = new EntitySet<TEntity>(onAdd, onRemove);
            // Assign runs onAdd for each entity, so back-references are set again on the fresh
            // set.
            detachedSet.Assign(entities);
            return detachedSet;
        }

        protected static EntityRef<TEntity> Detach<TEntity>(EntityRef<TEntity> entity)
            where TEntity : LinqEntityBase
        {
            if (!entity.HasLoadedOrAssignedValue
                || entity.Entity == null)
            {
                return new EntityRef<TEntity>();
            }

            var detachedEntity = entity.Entity;
            detachedEntity.Detach();
            return new EntityRef<TEntity>(entity.Entity);
        }

        protected static Link<T> Detach<T>(Link<T> value)
        {
            if (!value.HasLoadedOrAssignedValue)
            {
                return new Link<T>();
            }
            // Keeps the value only when it was loaded or assigned.
            return new Link<T>(value.Value);
        }
    }
}
