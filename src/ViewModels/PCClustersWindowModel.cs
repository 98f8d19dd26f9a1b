/*
 * Holds the clusters window's selected tab and the clusters shown on its left and right sides.
 * Every setter fires ModelChanged, even when the new value equals the old one, so listeners
 * re-read the whole model.
 */
using System;

namespace PC.ViewModels
{
    public class PCClustersWindowModel
    {
        public Action ModelChanged;

        EClustersWindowMode _ActiveCategoryMode;
        public EClustersWindowMode ActiveCategoryMode
        {
            get => _ActiveCategoryMode;
            set
            {
                _ActiveCategoryMode = value;
                ModelChanged?.Invoke();
            }
        }

        /// <summary>
        /// All four flags derive from the single mode field, so setting a defined mode makes
        /// exactly one of them true.
        /// </summary>
        public bool InformationActive => _ActiveCategoryMode == EClustersWindowMode.Information;
        public bool MigrationsActive => _ActiveCategoryMode == EClustersWindowMode.Migrations;
        public bool BoundariesActive => _ActiveCategoryMode == EClustersWindowMode.Boundaries;
        public bool StatusesActive => _ActiveCategoryMode == EClustersWindowMode.Statuses;

        PCCluster _LeftSideCluster;
        public PCCluster LeftSideCluster
        {
            get => _LeftSideCluster;
            set
            {
                _LeftSideCluster = value;
                ModelChanged?.Invoke();
            }
        }
        
        PCCluster _RightSideCluster;
        public PCCluster RightSideCluster
        {
            get => _RightSideCluster;
            set
            {
                _RightSideCluster = value;
                ModelChanged?.Invoke();
            }
        }
        
        /// <summary>
        /// The numeric values matter because the view model casts a button index straight to this
        /// enum: index 1 selects Migrations.
        /// </summary>
        public enum EClustersWindowMode
        {
            Information = 0,
            Migrations = 1,
            Boundaries = 2,
            Statuses = 3,
        }
    }
}
